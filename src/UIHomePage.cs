/*
 * Exposes the home page's serialized button so its window can attach the start handler.
 */
using UnityEngine;

public class UIHomePage : MonoBehaviour
{
    [SerializeField] private UIButton m_UIButton;

    public UIButton GetButton
    {
        get
        {
            return m_UIButton;
        }
    }
}
