using UnityEngine;
using System;

/// <summary>
/// Pooled actor of the battle scene (units and events). It plays named clips on its Animation and
/// reports the end through a per-frame poll, slides its local position between two points, lays
/// its widgets out from a top depth, and goes back to its pool cleared. Clips and slides follow
/// scaled time, so a paused game (timeScale 0) holds them.
/// </summary>
public class ScenesObject : MonoBehaviour{

	/// <summary>
	/// Pool and prefab key of this object; also names it in warnings.
	/// </summary>
	protected virtual string File{get{ return typeof(ScenesObject).FullName; }}

	[SerializeField] protected Animation m_Animation;
	[SerializeField] float m_TweenPositionDuration = 1f;

	/// <summary>
	/// Seconds one NextTweenPos slide takes; callers change it per slide and set it back.
	/// </summary>
	public float TweenPositionDuration
	{
		get{ return m_TweenPositionDuration; }
		set{ m_TweenPositionDuration = Mathf.Max(0f, value); }
	}

	// Clip playback: each PlayAnimation gets a new id, so a poll from an earlier clip sees that it
	// was replaced and ends without calling its onFinish.
	int m_AnimationId;
	float m_AnimationEndTime;
	Action m_AnimationFinish;
	bool m_AnimationPlaying;

	// Position slide, counted in scaled time from the call.
	bool m_Tweening;
	Vector3 m_TweenFrom;
	Vector3 m_TweenTo;
	float m_TweenDelay;
	float m_TweenDuration;
	float m_TweenElapsed;
	Action m_TweenFinish;

	// Widget depths as the prefab has them, read on the first SetDepth.
	UIWidget[] m_Widgets;
	int[] m_WidgetDepths;
	int m_TopWidgetDepth;

	/// <summary>
	/// Plays the clip on m_Animation and returns a poll for the caller's per-frame list: it returns
	/// true while the clip runs and false once it is over (onFinish has then been called) or once
	/// another clip replaced it. The clip counts as over after its length, even when it loops; a
	/// missing Animation or clip is over at once, so onFinish still comes, on the next poll or
	/// Update.
	/// </summary>
	public BreakUpdate PlayAnimation(string clipName, Action onFinish)
	{
		int id = ++m_AnimationId;
		float length = 0f;
		if( m_Animation != null && !string.IsNullOrEmpty(clipName) )
		{
			AnimationClip clip = m_Animation.GetClip(clipName);
			if( clip != null )
			{
				// Stopping first rewinds a clip that is already playing.
				m_Animation.Stop();
				m_Animation.Play(clipName);
				length = clip.length;
			}
			else if( Debug.isDebugBuild )
			{
				Debug.LogWarningFormat("[{0}] animation clip {1} not found", File, clipName);
			}
		}
		m_AnimationEndTime = Time.time + length;
		m_AnimationFinish = onFinish;
		m_AnimationPlaying = true;

		return () =>
		{
			if( id != m_AnimationId || !m_AnimationPlaying )
				return false;
			return !CheckAnimationEnd();
		};
	}

	/// <summary>
	/// Ends the current clip when its time has come; true when it has ended. onFinish is taken
	/// before it is called, because it often plays the next clip at once.
	/// </summary>
	bool CheckAnimationEnd()
	{
		if( Time.time < m_AnimationEndTime )
			return false;
		m_AnimationPlaying = false;
		Action onFinish = m_AnimationFinish;
		m_AnimationFinish = null;
		if( onFinish != null )
			onFinish();
		return true;
	}

	/// <summary>
	/// Puts the object at from, waits delay seconds, then slides its local position to to in
	/// TweenPositionDuration seconds and calls onFinish. A new call replaces a slide in progress,
	/// whose onFinish is then dropped.
	/// </summary>
	public void NextTweenPos(Vector3 from, Vector3 to, Action onFinish, float delay = 0)
	{
		m_TweenFrom = from;
		m_TweenTo = to;
		m_TweenDelay = Mathf.Max(0f, delay);
		m_TweenDuration = m_TweenPositionDuration;
		m_TweenElapsed = 0f;
		m_TweenFinish = onFinish;
		m_Tweening = true;
		transform.localPosition = from;
	}

	protected void Update()
	{
		if( m_AnimationPlaying )
		{
			CheckAnimationEnd();
		}

		if( m_Tweening )
		{
			UpdateTween(Time.deltaTime);
		}
	}

	void UpdateTween(float deltaTime)
	{
		if( m_TweenDelay > 0f )
		{
			// Time left over from the delay goes into the slide, so the arrival time stays exact.
			m_TweenDelay -= deltaTime;
			if( m_TweenDelay > 0f )
				return;
			deltaTime = -m_TweenDelay;
			m_TweenDelay = 0f;
		}

		m_TweenElapsed += deltaTime;
		if( m_TweenElapsed < m_TweenDuration )
		{
			transform.localPosition = Vector3.Lerp(m_TweenFrom, m_TweenTo, m_TweenElapsed / m_TweenDuration);
			return;
		}

		transform.localPosition = m_TweenTo;
		m_Tweening = false;
		// onFinish may start the next slide, which must not be cleared after it.
		Action onFinish = m_TweenFinish;
		m_TweenFinish = null;
		if( onFinish != null )
			onFinish();
	}

	/// <summary>
	/// Gives the top widget of the object the depth value and keeps every other widget at its
	/// prefab distance below it.
	/// </summary>
	public virtual void SetDepth ( int value ){
		if( m_Widgets == null )
		{
			m_Widgets = GetComponentsInChildren<UIWidget>(true);
			m_WidgetDepths = new int[m_Widgets.Length];
			m_TopWidgetDepth = int.MinValue;
			for (int i = 0; i < m_Widgets.Length; i++)
			{
				m_WidgetDepths[i] = m_Widgets[i].depth;
				m_TopWidgetDepth = Mathf.Max(m_TopWidgetDepth, m_WidgetDepths[i]);
			}
		}
		for (int i = 0; i < m_Widgets.Length; i++)
		{
			if( m_Widgets[i] != null )
				m_Widgets[i].depth = value - (m_TopWidgetDepth - m_WidgetDepths[i]);
		}
	}

	/// <summary>
	/// Drops the running clip and slide without their callbacks and stops the Animation, so an
	/// object back in the pool calls nobody later.
	/// </summary>
	public virtual void Clear ()
	{
		++m_AnimationId;
		m_AnimationPlaying = false;
		m_AnimationFinish = null;
		m_Tweening = false;
		m_TweenFinish = null;
		if( m_Animation != null )
			m_Animation.Stop();
	}

	/// <summary>
	/// Clears the object and returns it to the pool of T, the type it was taken out as.
	/// </summary>
	public void ReturnToPool<T>() where T : ScenesObject
	{
		T self = this as T;
		if( self == null )
		{
			Debug.LogWarningFormat("[{0}] is not a {1}; not returned", File, typeof(T).Name);
			return;
		}
		Clear();
		GetPool<T>.ReturnToPool(self);
	}
}
