// Stands in for NGUI's UITweener: a tween that runs while enabled, over duration seconds, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mDirection = 1f;
	float mDelayLeft = -1f;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); Sample(mFactor, false); } }
	public bool isForward { get { return mDirection > 0f; } }

	protected void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (mDelayLeft < 0f) mDelayLeft = delay;
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + mDirection * dt / duration) : (mDirection > 0f ? 1f : 0f);
		bool finished = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
		Sample(mFactor, finished);
		if (!finished) return;
		// Disabled first, so a callback may play the tween again.
		enabled = false;
		mDelayLeft = -1f;
		UITweener prev = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = prev; }
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(factor, isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mDelayLeft = -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	// Back to the start of the current direction, applied at once.
	public void ResetToBeginning()
	{
		mDelayLeft = -1f;
		mFactor = mDirection > 0f ? 0f : 1f;
		Sample(mFactor, false);
	}
}
