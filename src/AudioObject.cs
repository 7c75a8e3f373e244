/*
 * One pooled sound for AudioManager: it owns one AudioSource and plays one clip on it, once or
 * looped, now or after a delay. When a one-shot ends, or a stop or fade-out completes, it calls
 * the callback given to SetAudio, which hands it back to the manager's pool. Delays and fades count
 * unscaled time, so a paused game (timeScale 0) neither holds a delayed sound nor freezes a fade.
 */
using UnityEngine;
using System;

public class AudioObject : MonoBehaviour
{
	public enum PlayType
	{
		Once,
		Loop
	}

	public enum FadeType
	{
		None,
		/// <summary>
		/// The clip starts once the delay given to Play has passed.
		/// </summary>
		After
	}

	private enum State
	{
		/// <summary>
		/// Not in use, or already handed back: Stop does nothing and no callback is due.
		/// </summary>
		Idle,
		Delay,
		Playing,
		FadeOut,
		/// <summary>
		/// Stopped at once; the callback runs on the next Update.
		/// </summary>
		Stopped
	}

	/// <summary>
	/// Name the manager files this object under in its live lists; read by the return callback.
	/// </summary>
	public string keyName = string.Empty;
	public AudioManager.CategoryType type = AudioManager.CategoryType.Sound;

	private AudioManager m_Manager;
	private AudioSource m_Source;
	private Action m_OnFinished;
	private State m_State = State.Idle;
	private float m_Volume = 1f;
	private float m_DelayTime;
	private float m_FadeOutTime;
	private float m_FadeOutElapsed;

	/// <summary>
	/// The volume set by the manager. A running fade-out scales down from this value, so a
	/// category volume change during a fade still takes effect.
	/// </summary>
	public float Volume
	{
		set
		{
			m_Volume = Mathf.Clamp01(value);
			if (m_Source != null && m_State != State.FadeOut)
			{
				m_Source.volume = m_Volume;
			}
		}
	}

	public void SetAudio(AudioManager manager, AudioSource source, Action onFinished)
	{
		m_Manager = manager;
		m_Source = source;
		m_OnFinished = onFinished;
		// The source plays only when told: with playOnAwake it would start by itself each time the
		// pool moves the object back under the active manager.
		m_Source.playOnAwake = false;
		m_Source.loop = false;
		m_Source.volume = m_Volume;
	}

	public void Initialize(string keyName, AudioManager.CategoryType type, AudioClip clip)
	{
		this.keyName = keyName;
		this.type = type;
		// Whatever the object did in its last use is dropped without a callback: it is already out
		// of the pool again.
		m_State = State.Idle;
		m_Source.Stop();
		m_Source.clip = clip;
		m_Source.loop = false;
	}

	public void Play(PlayType playType, FadeType fadeType, float delay)
	{
		m_Source.loop = playType == PlayType.Loop;
		m_Source.volume = m_Volume;
		// AudioManager gives After exactly when the delay is positive; a positive delay is
		// honoured with None as well, so the two never disagree.
		if (delay > 0f)
		{
			m_DelayTime = delay;
			m_State = State.Delay;
		}
		else
		{
			StartSource();
		}
	}

	public void Stop()
	{
		Stop(0f);
	}

	public void Stop(float fadeOut)
	{
		switch (m_State)
		{
			case State.Playing:
				if (fadeOut > 0f)
				{
					m_FadeOutTime = fadeOut;
					m_FadeOutElapsed = 0f;
					m_State = State.FadeOut;
				}
				else
				{
					StopNow();
				}
				break;
			case State.FadeOut:
				// A later, shorter fade (or a plain stop) cuts the running fade short; a longer one
				// does not lengthen it.
				if (fadeOut <= 0f)
				{
					StopNow();
				}
				else if (fadeOut < m_FadeOutTime - m_FadeOutElapsed)
				{
					m_FadeOutTime = m_FadeOutElapsed + fadeOut;
				}
				break;
			case State.Delay:
				// Nothing is heard yet, so there is nothing to fade.
				StopNow();
				break;
		}
	}

	/// <summary>
	/// Silences the source at once but leaves the callback for the next Update: AudioManager calls
	/// Stop while walking its live lists, and the callback removes this object from them.
	/// </summary>
	private void StopNow()
	{
		m_Source.Stop();
		m_Source.volume = m_Volume;
		m_State = State.Stopped;
	}

	private void StartSource()
	{
		m_Source.volume = m_Volume;
		m_Source.Play();
		m_State = State.Playing;
	}

	private void Update()
	{
		switch (m_State)
		{
			case State.Delay:
				m_DelayTime -= Time.unscaledDeltaTime;
				if (m_DelayTime <= 0f)
				{
					StartSource();
				}
				break;
			case State.Playing:
				// A looped source keeps playing; a one-shot stops itself after its clip's length.
				if (!m_Source.isPlaying)
				{
					Finish();
				}
				break;
			case State.FadeOut:
				m_FadeOutElapsed += Time.unscaledDeltaTime;
				if (m_FadeOutElapsed >= m_FadeOutTime || !m_Source.isPlaying)
				{
					m_Source.Stop();
					m_Source.volume = m_Volume;
					Finish();
				}
				else
				{
					m_Source.volume = m_Volume * (1f - m_FadeOutElapsed / m_FadeOutTime);
				}
				break;
			case State.Stopped:
				Finish();
				break;
		}
	}

	/// <summary>
	/// Idle is set before the callback, because the callback moves this object into the pool
	/// (OnDisable) and a second Stop must not return it twice.
	/// </summary>
	private void Finish()
	{
		m_State = State.Idle;
		if (m_OnFinished != null)
		{
			m_OnFinished();
		}
		else if (m_Manager != null)
		{
			m_Manager.ReturnToPool(this, type, keyName);
		}
	}

	/// <summary>
	/// A sound stops when its object is disabled, as Unity stops a disabled AudioSource. The state
	/// is kept: an object that the manager's ReleaseCategoryClip put into the pool without the
	/// callback gets no Update there and is reset by Initialize, while one enabled again finds its
	/// source stopped and returns itself on the next Update.
	/// </summary>
	private void OnDisable()
	{
		if (m_Source != null)
		{
			m_Source.Stop();
		}
	}
}
