using System;
using UnityEngine;

/// <summary>
/// Plays a view's clips on the Animation component of the same object and reports their end. The
/// end is counted in real time, as NGUI plays UI animations, so a paused game does not hold a
/// window's callback. onFinish is always called: at once when there is nothing to play.
/// </summary>
public class UIAnimation : MonoBehaviour
{
    private Animation m_Animation;

    /// <summary>
    /// Returns the component on the object, adding it the first time.
    /// </summary>
    public static UIAnimation Get(GameObject go)
    {
        if (go == null)
        {
            return null;
        }

        UIAnimation animation = go.GetComponent<UIAnimation>();
        if (animation == null)
        {
            animation = go.AddComponent<UIAnimation>();
        }
        return animation;
    }

    private Animation GetAnimation()
    {
        if (m_Animation == null)
        {
            m_Animation = GetComponent<Animation>();
        }
        return m_Animation;
    }

    /// <summary>
    /// The enter animation is the Animation's default clip; a view without one finishes at once.
    /// </summary>
    public void PlayEnterAnimation(Action onFinish)
    {
        Animation animation = GetAnimation();
        AnimationClip clip = animation != null ? animation.clip : null;
        if (clip == null)
        {
            Finish(onFinish);
            return;
        }

        PlayAnimationClip(clip.name, onFinish);
    }

    /// <summary>
    /// onFinish comes once the clip's length has passed; a looping clip goes on playing after
    /// that. A missing Animation or clip calls onFinish at once.
    /// </summary>
    public void PlayAnimationClip(string clipName, Action onFinish)
    {
        Animation animation = GetAnimation();
        AnimationState state = null;
        if (animation != null && !string.IsNullOrEmpty(clipName))
        {
            state = animation[clipName];
        }

        if (state == null || !animation.Play(clipName))
        {
            Finish(onFinish);
            return;
        }

        float length = state.length;
        if (state.speed > 0f)
        {
            length /= state.speed;
        }

        if (length <= 0f)
        {
            Finish(onFinish);
            return;
        }

        // Kept out of a coroutine: a view hidden while its clip plays would stop the coroutine,
        // and callers unlock their buttons only in onFinish.
        if (onFinish != null)
        {
            Singleton<TimerManager>.Instance.AddRealTimeEvent(length, onFinish);
        }
    }

    private void Finish(Action onFinish)
    {
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
