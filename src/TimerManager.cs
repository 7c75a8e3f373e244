using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delayed callbacks driven by this object's Update. AddTimeEvent counts scaled seconds, so a
/// paused game (timeScale 0) holds it; AddRealTimeEvent counts unscaled seconds and runs even
/// while paused.
/// </summary>
public class TimerManager : Singleton<TimerManager>
{
    private class TimeEvent
    {
        public float m_Remain;
        public bool m_RealTime;
        public int m_AddFrame;
        public Action m_Callback;
    }

    private List<TimeEvent> m_Events = new List<TimeEvent>(16);
    // Reused each Update so callbacks can add events while the due ones are being run.
    private List<TimeEvent> m_Running = new List<TimeEvent>(16);

    public void AddTimeEvent(float delay, Action callback)
    {
        AddEvent(delay, callback, false);
    }

    public void AddRealTimeEvent(float delay, Action callback)
    {
        AddEvent(delay, callback, true);
    }

    private void AddEvent(float delay, Action callback, bool realTime)
    {
        if (callback == null)
        {
            return;
        }

        TimeEvent timeEvent = new TimeEvent();
        timeEvent.m_Remain = Mathf.Max(0f, delay);
        timeEvent.m_RealTime = realTime;
        // The frame it was added in is not counted, since part of that frame had already passed.
        timeEvent.m_AddFrame = Time.frameCount;
        timeEvent.m_Callback = callback;
        m_Events.Add(timeEvent);
    }

    private void Update()
    {
        if (m_Events.Count == 0)
        {
            return;
        }

        float scaled = Time.deltaTime;
        float unscaled = Time.unscaledDeltaTime;
        int frame = Time.frameCount;

        m_Running.Clear();
        for (int i = m_Events.Count - 1; i >= 0; i--)
        {
            TimeEvent timeEvent = m_Events[i];
            if (timeEvent.m_AddFrame == frame)
            {
                continue;
            }

            timeEvent.m_Remain -= timeEvent.m_RealTime ? unscaled : scaled;
            if (timeEvent.m_Remain <= 0f)
            {
                m_Events.RemoveAt(i);
                m_Running.Add(timeEvent);
            }
        }

        // Collected last to first, so run them backwards to keep the order they were added in.
        for (int i = m_Running.Count - 1; i >= 0; i--)
        {
            Action callback = m_Running[i].m_Callback;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // One failing callback must not stop the others due this frame.
                Debug.LogException(e);
            }
        }
        m_Running.Clear();
    }
}
