using UnityEngine;

/// <summary>
/// Encounter shown in the battle scene (trap, potion, treasure). One prefab per event under
/// Resources "Event/", pooled by prefab name (PoolType.Event); the pool user names the file with
/// SetFile, and PreSet puts the object back in its resting pose before it slides in.
/// </summary>
public class EventObject : ScenesObject{

	protected override string File{get{ return string.IsNullOrEmpty(m_File) ? typeof(EventObject).FullName : m_File; }}

	/// <summary>
	/// The image that the event's TransformConversion (size and offset by prefab name) applies
	/// to; the root when not set.
	/// </summary>
	[SerializeField] Transform m_TransformTarget;

	string m_File = string.Empty;

	public Transform TransformTarget
	{
		get{ return m_TransformTarget != null ? m_TransformTarget : transform; }
	}

	public void SetFile(string prefabName)
	{
		m_File = prefabName;
	}

	/// <summary>
	/// Readies a pooled object for its event animation: whatever clip or slide the last use left
	/// running is stopped without its callbacks, and the object is shown. A missing clip is
	/// reported here, before the slide, rather than when the event triggers (PlayAnimation still
	/// calls its onFinish then). The transform is left alone: TransformTarget has just been sized
	/// for this event.
	/// </summary>
	public void PreSet(string eventAnimationName)
	{
		Clear();
		if( Debug.isDebugBuild && !string.IsNullOrEmpty(eventAnimationName) &&
		    ( m_Animation == null || m_Animation.GetClip(eventAnimationName) == null ) )
		{
			Debug.LogWarningFormat("[{0}] event animation {1} not found", File, eventAnimationName);
		}
		gameObject.SetActive(true);
	}
}
