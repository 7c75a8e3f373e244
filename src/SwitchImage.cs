/*
 * Ordered list of image switches for a unit, where each entry gives a name key and an image from a
 * level threshold upward. GetSwitchImage picks the entry in force at a given level.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SwitchImage {

    [Serializable]
    public class SwitchImageContent {
        [UnityEngine.SerializeField]
        private int m_SwitchLevel;
        [UnityEngine.SerializeField]
        private string m_NameKey = string.Empty;
        [UnityEngine.SerializeField]
        private string m_ImageName = string.Empty;

        public SwitchImageContent() { }

        public int SwitchLevel {
            get { return m_SwitchLevel; }
            // Negative thresholds are stored as 0.
            set {
                int check = value;
                if (m_SwitchLevel != check) {
                    if (check < 0) {
                        check = 0;
                    }
                    m_SwitchLevel = check;
                }
            }
        }

        public string NameKey {
            get { return m_NameKey; }
            set { m_NameKey = value; }
        }

        public string ImageName {
            get { return m_ImageName; }
            set { m_ImageName = value; }
        }

    }

    [UnityEngine.SerializeField]
    private List<SwitchImageContent> m_SwitchImageContent = new List<SwitchImageContent>();

    public SwitchImage() { }

    public List<SwitchImageContent> GetContent {
        get { return m_SwitchImageContent; }
    }

    public bool HaveSwitchImage {
        get { return m_SwitchImageContent.Count != 0; }
    }

    public SwitchImageContent GetSwitchImage(int level) {
        int index = -1;
        // Scans the whole list and keeps the last entry whose threshold is reached, so with
        // thresholds 0, 10, 20 a level of 15 picks the 10 entry. Returns null for an empty list or
        // when no threshold is reached.
        for (int i = 0, length = m_SwitchImageContent.Count; i < length; i++) {
            if (level >= m_SwitchImageContent[i].SwitchLevel) {
                index = i;
            }
        }
        return index != -1 ? m_SwitchImageContent[index] : null;
    }

    public void SetData(List<SwitchImageContent> switchImageContent) {
        // Keeps the passed list itself, not a copy, so later changes to either list show in both.
        m_SwitchImageContent = switchImageContent;
    }

}   
