// Engine stand-in: Transform (parents, children, local and world position and scale; rotation is only kept).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// This is the same as localRotation here; Unity's rotation is world-space and combines
        /// every parent's rotation.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        /// <summary>
        /// This is stored apart from localRotation here; in Unity, setting either one changes the
        /// other.
        /// </summary>
        public Vector3 localEulerAngles { get; set; }
        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get
            {
                var s = localScale;
                return m_Parent == null ? s : Scale(m_Parent.lossyScale, s);
            }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        /// <summary>
        /// This ignores rotation; Unity's TransformPoint also rotates the point by the transform's
        /// world rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var d = p - position;
            var s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            for (var t = p; t != null; t = t.m_Parent) if (t == this) return;
            var go = gameObject;
            var world = position;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else PlayerLoop.RemoveRoot(go);
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
                // a live object under a prefab asset, or the other way round, takes the parent's kind
                if (go.m_IsAsset != p.gameObject.m_IsAsset) PlayerLoop.SetAssetKind(go, p.gameObject.m_IsAsset);
            }
            else if (!go.m_IsAsset) PlayerLoop.AddRoot(go);
            if (worldPositionStays) position = world;
            PlayerLoop.HierarchyChanged(go);
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_Children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Mathf.Clamp(index, 0, m_Parent.m_Children.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
    }
}
