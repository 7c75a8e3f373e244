using UnityEngine;

/// <summary>
/// Controller on a stage prefab ("Scences/&lt;name&gt;"). It tells the replay the top widget depth
/// and the folder drawn above the scenery, scrolls the background layers while the replay plays
/// (the party runs right to left across the screen), holds the scroll slow for a moment when an
/// event triggers, and puts the layers back to their start on return to the game.
/// </summary>
public class SceneControl : MonoBehaviour{

	/// <summary>
	/// Depth the replay counts its units and events down from.
	/// </summary>
	[SerializeField] int m_HighDepth = 100;
	/// <summary>
	/// Folder drawn above the scenery; units, enemies and events are moved under it. May be empty.
	/// </summary>
	[SerializeField] Transform m_HighRenderQFolder;
	/// <summary>
	/// Background layers, farthest first; each one scrolls faster than the one before it.
	/// </summary>
	[SerializeField] Transform[] m_Layers;
	/// <summary>
	/// Scroll speed of the nearest (last) layer, in units a second; layer i of n scrolls at
	/// m_Speed * (i + 1) / n.
	/// </summary>
	[SerializeField] float m_Speed = 120f;
	/// <summary>
	/// Width of one repeat of a layer's picture: a layer that has moved this far left jumps back by
	/// it, so the scroll never ends.
	/// </summary>
	[SerializeField] float m_LoopWidth = 1280f;
	/// <summary>
	/// Share of the speed kept during SpeedChange (0 stops the scroll).
	/// </summary>
	[SerializeField] float m_TriggerSpeedRate = 0.2f;

	Vector3[] m_StartPositions;
	float m_SpeedChangeTime;

	void Awake()
	{
		int length = m_Layers != null ? m_Layers.Length : 0;
		m_StartPositions = new Vector3[length];
		for (int i = 0; i < length; i++)
		{
			if( m_Layers[i] != null )
				m_StartPositions[i] = m_Layers[i].localPosition;
		}
	}

	public int GetHighDepth()
	{
		return m_HighDepth;
	}

	public Transform GetHighRenderQFolder()
	{
		return m_HighRenderQFolder;
	}

	/// <summary>
	/// Called every frame while the replay plays; scaled time, so a pause holds the scenery.
	/// </summary>
	public void UpdatePlay()
	{
		float deltaTime = Time.deltaTime;
		float rate = 1f;
		if( m_SpeedChangeTime > 0f )
		{
			m_SpeedChangeTime -= deltaTime;
			rate = m_TriggerSpeedRate;
		}

		int length = m_StartPositions.Length;
		for (int i = 0; i < length; i++)
		{
			Transform layer = m_Layers[i];
			if( layer == null )
				continue;
			Vector3 pos = layer.localPosition;
			pos.x -= m_Speed * (i + 1) / length * rate * deltaTime;
			// Wrapping by whole widths keeps the picture in step with where it started.
			if( m_LoopWidth > 0f && m_StartPositions[i].x - pos.x >= m_LoopWidth )
				pos.x += m_LoopWidth;
			layer.localPosition = pos;
		}
	}

	/// <summary>
	/// An event has been reached: the scroll slows to m_TriggerSpeedRate for triggerDelay seconds,
	/// then goes on at full speed. A trigger during a hold keeps the longer of the two; a zero
	/// or negative delay changes nothing.
	/// </summary>
	public void SpeedChange(float triggerDelay)
	{
		m_SpeedChangeTime = Mathf.Max(m_SpeedChangeTime, triggerDelay);
	}

	/// <summary>
	/// Puts every layer back at its start x and ends a hold. Used when the application gets the
	/// focus back, when the frame after a long absence would otherwise jump the scroll.
	/// </summary>
	public void ReductionFocusVecX()
	{
		m_SpeedChangeTime = 0f;
		for (int i = 0; i < m_StartPositions.Length; i++)
		{
			Transform layer = m_Layers[i];
			if( layer == null )
				continue;
			Vector3 pos = layer.localPosition;
			pos.x = m_StartPositions[i].x;
			layer.localPosition = pos;
		}
	}
}
