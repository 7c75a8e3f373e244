/*
 * Repeats a button's click action while the button is held. AddEvent wires a normal click to the
 * action. On press, it stores the action and enables this component, and Update then fires the
 * action after a delay at a shrinking interval until release. Only one held action is tracked at a
 * time, so pressing a second button replaces the first.
 */
using UnityEngine;
using System;

public class CountingControlManager : Singleton<CountingControlManager>
{
    private const float m_OriStartEnable = 0.8f;

    private const float m_OriInterval = 0.8f;

    private const float m_MinInterval = 0.2f;

    private const float m_Speed = 0.2f;

    private Action m_OnPress;

    /// <summary>
    /// Counts down the start delay before any repeat; every press resets it to 0.8 s.
    /// </summary>
    private float m_StartEnable = CountingControlManager.m_OriStartEnable;

    private float m_Interval = CountingControlManager.m_OriInterval;

    private float m_NowInterval = CountingControlManager.m_OriInterval;

    public void AddEvent(GameObject button, Action onClick)
    {
        UIEventListener eventListener = UIEventListener.Get(button);
        eventListener.onClick = (obj) =>
        {
            onClick();
        };
        eventListener.onPress = (obj, state) =>
        {
            if (state)
            {
                m_StartEnable = CountingControlManager.m_OriStartEnable;
                this.m_NowInterval = this.m_Interval = CountingControlManager.m_OriInterval;
                this.m_OnPress = onClick;
                this.enabled = true;
            }
            else
            {
                this.enabled = false;
                this.m_OnPress = null;
            }
        };
    }

    private void Update()
    {
        if (m_OnPress == null)
        {
            this.enabled = false;
        }
        else
        {
            float tempTime = Time.deltaTime;
            // The first repeat comes about 1.6 s after the press: the 0.8 s start delay runs out
            // here, then a full 0.8 s interval runs in the branch below.
            if (m_StartEnable >= 0)
            {
                m_StartEnable -= tempTime;
            }
            else
            {
                m_NowInterval -= tempTime;
                if (m_NowInterval <= 0)
                {
                    // Each repeat trims the interval by deltaTime × 0.2, clamped at 0.2 s; at
                    // 0.016 s frames that is about 0.0032 s per repeat.
                    m_NowInterval = m_Interval;
                    float minTime = CountingControlManager.m_MinInterval;
                    if (this.m_Interval > minTime)
                    {
                        this.m_Interval -= tempTime * m_Speed;
                        if (this.m_Interval < minTime)
                        {
                            this.m_Interval = minTime;
                        }
                    }
                    m_OnPress();
                }
            }
        }
    }
}
