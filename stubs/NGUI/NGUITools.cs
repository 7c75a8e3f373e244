// Stands in for NGUI's NGUITools: adding child objects, and sending a message to the components of an object.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Place(go, parent);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
		go.name = prefab.name;
		Place(go, parent);
		return go;
	}

	static void Place(GameObject go, GameObject parent)
	{
		Transform t = go.transform;
		if (parent != null && t.parent != parent.transform) t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	// As Unity's SendMessage: calls the instance method of that name (any access) with these
	// arguments on every MonoBehaviour of the object.
	public static void SendMessage(GameObject go, string method, params object[] args)
	{
		Type[] types = Array.ConvertAll(args, a => a == null ? typeof(object) : a.GetType());
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			if (mb == null) continue;
			MethodInfo m = null;
			for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
			if (m != null) m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
