// Engine stand-in: Component, Behaviour and MonoBehaviour (coroutines are in Coroutines.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started, m_Enabled;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string t) { return m_GameObject.CompareTag(t); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        /// <summary>Calls the named method on every component of this object that has it.</summary>
        public void SendMessage(string methodName) { PlayerLoop.SendMessage(m_GameObject, methodName); }

        internal override void DestroyNow()
        {
            // A Transform is left alone without any message here, while Unity refuses to destroy
            // one and logs an error.
            if (m_Destroyed || this is Transform) return;
            if (m_GameObject != null && m_GameObject.activeInHierarchy) PlayerLoop.Deactivate(this);
            PlayerLoop.SendDestroy(this);
            m_GameObject?.RemoveComponent(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        bool m_EnabledFlag = true;

        public bool enabled
        {
            get { return m_EnabledFlag; }
            set
            {
                if (m_EnabledFlag == value) return;
                m_EnabledFlag = value;
                if (gameObject != null && !gameObject.m_IsAsset && gameObject.activeInHierarchy && m_Awoken)
                {
                    if (value) PlayerLoop.Enable(this); else PlayerLoop.Disable(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Nothing checks here whether the game object is active, whereas Unity logs an error
            // and starts nothing on an inactive game object.
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.m_Done = true;
            m_Coroutines.Remove(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in m_Coroutines.ToArray())
                if (co.m_Root == routine) StopCoroutine(co);
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines) co.m_Done = true;
            m_Coroutines.Clear();
        }

        /// <summary>Calls a method of this behaviour by name after time seconds.</summary>
        public void Invoke(string methodName, float time)
        {
            // Because Invoke runs as a coroutine here, StopAllCoroutines cancels it too, while in
            // Unity only CancelInvoke does.
            StartCoroutine(InvokeLater(methodName, time));
        }

        IEnumerator InvokeLater(string methodName, float time)
        {
            // A time of zero or less calls the method here before Invoke returns, but Unity always
            // calls it later.
            if (time > 0) yield return new WaitForSeconds(time);
            PlayerLoop.Call(this, methodName);
        }

        public static void print(object message) { Console.Error.WriteLine(message); }
    }
}
