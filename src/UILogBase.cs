/*
 * Base for clickable log rows. SetData writes the time, event and content labels and, once per
 * instance, hooks the button to ButtonAction, which each subclass defines.
 */
using System;
using UnityEngine;

public abstract class UILogBase : MonoBehaviour
{
    protected string Time
    {
        get
        {
            return m_UILabel[0].text;
        }
        set
        {
            m_UILabel[0].text = value;
        }
    }
    protected string Event
    {
        get
        {
            return m_UILabel[1].text;
        }
        set
        {
            m_UILabel[1].text = value;
        }
    }
    protected string Content
    {
        get
        {
            return m_UILabel[2].text;
        }
        set
        {
            m_UILabel[2].text = value;
        }
    }
    [SerializeField] UIButton m_UIButton;
    [SerializeField] UILabel[] m_UILabel = new UILabel[3];

    public void SetData (System.DateTime time,string eventName,string content)
    {
        // Hour and minute are not zero-padded, so 9:05 shows as "9:5".
        Time = string.Format("{0}:{1}",time.Hour,time.Minute);
        Event = eventName;
        Content = content;

        // An empty onClick marks the first fill, so ButtonAction is attached only once however
        // often SetData runs.
        if(m_UIButton.onClick.Count == 0)
        {
            m_UIButton.onClick.Add(new EventDelegate(()=>{
                ButtonAction();
            }));
        }
    }

    protected abstract void ButtonAction();
}
