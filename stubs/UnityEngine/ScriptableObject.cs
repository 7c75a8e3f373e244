// Engine stand-in: ScriptableObject (data assets).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        static readonly System.Collections.Generic.List<ScriptableObject> s_Created = new System.Collections.Generic.List<ScriptableObject>();

        internal static void DestroyCreated(Func<Object, bool> keep)
        {
            foreach (var so in s_Created.ToArray())
                if (!keep(so)) { so.DestroyNow(); s_Created.Remove(so); }
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            s_Created.Add(so);
            var awake = type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            // Only Awake is invoked here; Unity's CreateInstance also calls OnEnable.
            if (awake != null && awake.GetParameters().Length == 0) awake.Invoke(so, null);
            return so;
        }
    }
}
