// Engine stand-in: Instantiate — copies a GameObject tree with its components and serialized fields,
// pointing references that lie inside the original at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool asAsset)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var go = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object comes back here as the same instance, whereas Unity's Instantiate
            // returns a new copy, of a Material for example.
            if (go == null) return original;
            var map = new Dictionary<Object, Object>();
            if (asAsset) PlayerLoop.s_CreatingAssets++;
            GameObject clone;
            try { clone = CreateTree(go, map); }
            finally { if (asAsset) PlayerLoop.s_CreatingAssets--; }
            clone.name = go.name + (asAsset ? "" : "(Clone)");
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            if (!clone.m_IsAsset)
            {
                PlayerLoop.SetAssetKind(clone, false);
                PlayerLoop.HierarchyChanged(clone);
            }
            return original is Component oc ? map[oc] : clone;
        }

        static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            var st = src.transform; var dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localRotation = st.localRotation;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = dst.AddComponentSilently(c.GetType(), UnitySerialization.CreateDefault(c.GetType()) as Component);
                map[c] = copy;
            }
            foreach (var child in st.m_Children)
            {
                var cc = CreateTree(child.gameObject, map);
                PlayerLoop.RemoveRoot(cc);
                cc.transform.m_Parent = dt;
                dt.m_Children.Add(cc.transform);
            }
            return dst;
        }

        /// <summary>Copies the fields that Unity serializes (JsonUtility's rule), references to Objects included.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (UnitySerialization.IsSerializedField(f, true)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
        {
            // A null stays null here, but Unity's copy turns a null string, array, list or
            // serializable custom class into an empty or default one.
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsPointer) return v;
            if (v is Array arr)
            {
                var et = t.GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), et, map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CopyValue(item, et, map));
                return list;
            }
            if (t.Namespace == "UnityEngine" && t.IsValueType) return v;
            var obj = UnitySerialization.CreateDefault(t);
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
