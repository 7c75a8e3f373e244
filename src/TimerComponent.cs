using System;
using UnityEngine;

/// <summary>
/// Local clock ticked by its owner (SFXManager): each OnUpdate takes the frame's time times Speed,
/// so effects can run faster or slower than the game. Listeners of onChangeSpeed follow a change.
/// </summary>
public class TimerComponent : MonoBehaviour
{
    public enum TimerType
    {
        /// <summary>
        /// Follows the game's scaled time, so a pause stops it.
        /// </summary>
        Dynamic,
        /// <summary>
        /// Unscaled time, which runs on during a pause.
        /// </summary>
        Static
    }

    public Action onChangeSpeed;

    private TimerType m_Type = TimerType.Dynamic;
    private float m_Speed = 1f;
    private float m_DeltaTime;

    public void Initialize(TimerType type)
    {
        m_Type = type;
        m_DeltaTime = 0f;
    }

    public void OnUpdate()
    {
        float delta = m_Type == TimerType.Dynamic ? Time.deltaTime : Time.unscaledDeltaTime;
        m_DeltaTime = delta * m_Speed;
    }

    /// <summary>
    /// Seconds of the last OnUpdate after Speed.
    /// </summary>
    public float deltaTime
    {
        get
        {
            return m_DeltaTime;
        }
    }

    /// <summary>
    /// Never negative; onChangeSpeed fires only when the value really changes.
    /// </summary>
    public float Speed
    {
        get
        {
            return m_Speed;
        }
        set
        {
            float speed = Mathf.Max(0f, value);
            if (m_Speed == speed)
            {
                return;
            }

            m_Speed = speed;
            if (onChangeSpeed != null)
            {
                onChangeSpeed();
            }
        }
    }
}
