/*
 * Keeps one lazily created "SFX Parent" object that serves as the folder for effects and owns a
 * dynamic TimerComponent, which its Update ticks each frame. Get turns a path and file into a pool
 * key, draws an object from ModelManager's pool, and sets it up as a GameSFX that uses the shared
 * timer. ReturnToPool sends the object back under the same key.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXManager : MonoBehaviour {
	private static SFXManager instance;

	TimerComponent m_timer;
	public static SFXManager Instance{
		get{
			// The first access builds the parent object, the manager and the timer together, so
			// _transform and m_timer are set before any other member runs.
			if (instance == null) {
				GameObject parent = new GameObject ("SFX Parent");
				instance = parent.AddComponent<SFXManager>();
				instance._transform = parent.transform;
				instance.m_timer = parent.AddComponent<TimerComponent>();
				instance.m_timer.Initialize(TimerComponent.TimerType.Dynamic);
			}
			return instance;
		}
	}
	private Transform _transform;
	public Transform _Transform {
		get{
			return _transform;
		}
	}
	public void Clear(){
		HashSet<GameObject> list = new HashSet<GameObject> ();
		for (int i = 0; i < _transform.childCount; i++) {
			Transform child = _transform.GetChild (i);
			if (child != null) {
				list.Add (child.gameObject);
			}
		}
		// Children are collected into a set before any are destroyed.
		foreach (GameObject item in list) {
			Destroy (item);
		}
	}

	void Update () {
		m_timer.OnUpdate();
	}
	public void ReturnToPool(GameSFX pSFX){
		ModelManager.Instance.ReturnToPool(pSFX.Name,pSFX.gameObject);
		parentToFolder (pSFX,_Transform);
	}
	public void ParentToFolder(GameSFX pSFX){
		parentToFolder (pSFX,_Transform);
	}
	/// <summary>
	/// Setting transform.parent keeps the world transform, so the local scale and position are
	/// saved and written back. The effect therefore keeps its prefab-local values under the new
	/// parent.
	/// </summary>
	static void parentToFolder(GameSFX pSFX,Transform parent){
		if (pSFX.transform.parent == parent) {
			return;
		}
		Vector3 localScale = pSFX.transform.localScale;
		Vector3 localPosition = pSFX.transform.localPosition;
		pSFX.transform.parent = parent;
		pSFX.transform.localScale = localScale;
		pSFX.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Returns null when the pool gives no object for the combined name.
	/// </summary>
	public GameSFX Get (string path, string file, int poolSize) {
		string name = ModelManager.CombinePath(path, file);
		ModelManager.Instance.InstantiateModels(name, poolSize);
		GameObject go = ModelManager.Instance.GetFromPool(name);
		if (go != null) {
			return InitializeGameSFX (name, go);
		}

		return null;
	}

	GameSFX InitializeGameSFX (string Name, GameObject go) {
		GameSFX sfx = go.GetComponent<GameSFX>();
		if (sfx == null) {
			sfx = go.AddComponent<GameSFX>();
			sfx.Init();
		}
		// The pool key is stored as the name so that ReturnToPool hands the object back under the
		// same key it came from.
		sfx.Name = Name;
		ParentToFolder(sfx);
		sfx.timer = m_timer;
		return sfx;
	}
}
