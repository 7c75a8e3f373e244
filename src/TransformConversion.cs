/*
 * Stores a height and a uniform scale and applies them to a transform. Only the y of the local
 * position is replaced. The x and y of the local scale become Size * zoom while z is 1, so Size 2
 * with zoom 0.5 gives scale (1, 1, 1).
 */
using UnityEngine;

[System.Serializable]
public class TransformConversion
{
    [SerializeField]
    float m_Height;
    public float Height
    {
        get { return m_Height; }
    }

    [SerializeField]
    float m_Size = 1;
    public float Size
    {
        get { return m_Size; }
    }

    [SerializeField]
    ImageSize m_ImageSize;
    public ImageSize ImageSizeValue
    {
        get { return m_ImageSize; }
        set { m_ImageSize = value; }
    }

    public void SetHeight(Vector3 pos)
    {
        // Only the y component is kept.
        this.m_Height = pos.y;
    }

    public void SetSize(Vector3 size)
    {
        // Only the x component is kept, and it is later used for both x and y.
        this.m_Size = size.x;
    }

    public void ApplyConversion(Transform tra, float zoom = 1.0f)
    {
        Vector3 _pos = tra.localPosition;
        _pos.y = Height;
        tra.localPosition = _pos;

        Vector3 _size = Vector3.one;
        _size.x = _size.y = Size * zoom;
        tra.localScale = _size;
    }

    public enum ImageSize
    {
        S, M, L
    }

}
