/*
 * On-demand singleton MonoBehaviour that caches Resources assets and pools instantiated objects.
 * Instance creates the manager on a new GameObject and gives it an inactive child that holds
 * pooled, hidden objects. Load caches assets per path and type. InstantiateModels creates one
 * ModelPool per path, which GetFromPool and ReturnToPool then use. Preload takes the queued paths,
 * loads one per TimerManager step, pre-instantiates them by path kind, then hides them all under
 * the inactive holder and schedules the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class ModelManager : MonoBehaviour
{
    public static readonly string sfxPath = "SFX/";
    private static ModelManager instance;
    public static ModelManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("Model Manager");
                instance = go.AddComponent<ModelManager>();
                // The holder object is parented under the new manager, so destroying the manager
                // also removes everything pooled under it.
                instance.Init(CreateInactivatedObjects(instance.transform));
            }
            return instance;
        }
    }

    private static Dictionary<(string, string), string> fullPathMap = new Dictionary<(string, string), string>();
    public Transform InactiveatedParent;
    private Dictionary<string, Dictionary<Type, Object>> map = new Dictionary<string, Dictionary<Type, Object>>();
    private Dictionary<string, ModelPool> lifeModelData = new Dictionary<string, ModelPool>();

    public static GameObject CreateInactivatedObjects(Transform parent)
    {
        // An existing active object with this name is reused. Otherwise one is created.
        // Deactivating it hides every child parented to it.
        GameObject target = GameObject.Find("InactivatedObjects");
        if (target == null)
        {
            target = new GameObject("InactivatedObjects");
        }
        target.transform.parent = parent;
        target.SetActive(false);
        return target;
    }

    public void Init(GameObject inactiveatedParent)
    {
        if (inactiveatedParent != null)
        {
            InactiveatedParent = inactiveatedParent.transform;
        }
        else
        {
            // With no holder given, a new inactive one is created without a parent.
            InactiveatedParent = new GameObject("InactivatedObjects").transform;
            InactiveatedParent.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Clearing the static lets the next Instance access build a fresh manager.
        instance = null;
    }

    public static string CombinePath(string path, string file)
    {
        // The key is the path and file pair itself, so each pair keeps its own combined path.
        var key = (path, file);
        // Each pair is concatenated once and reused afterwards: ("SFX/", "Hit") gives "SFX/Hit".
        if (!fullPathMap.ContainsKey(key))
        {
            fullPathMap.Add(key, path + file);
        }
        return fullPathMap[key];
    }

    public GameObject InstantiateModels(string file, int poolSize = 16)
    {
        // A pool is made only on the first call for a file, and only then is the created source
        // returned. Later calls, and a failed create, return null.
        if (!lifeModelData.ContainsKey(file))
        {
            GameObject source = null;
            source = utls.Utilities.Create(file, InactiveatedParent, true);
            if (source != null)
            {
                lifeModelData.Add(file, new ModelPool(transform, InactiveatedParent, source, poolSize));
                return source;
            }
        }
        return null;
    }

    public void ReturnToPool(string key, GameObject go)
    {
        // An object with an unknown key is neither pooled nor destroyed.
        if (lifeModelData.ContainsKey(key))
        {
            ModelPool pool = lifeModelData[key];
            pool.Return(go);
        }
    }

    public GameObject GetFromPool(string key)
    {
        // A file without a pool returns null, so InstantiateModels must have run for that key
        // first.
        if (lifeModelData.ContainsKey(key))
        {
            ModelPool pool = lifeModelData[key];
            return pool.Get();
        }
        return null;
    }

    public Object Load(string file)
    {
        return Load(file, typeof(GameObject));
    }

    public Object Load(string file, Type type)
    {
        if (type == null)
        {
            // A null type falls back to loading as GameObject.
            return Load(file);
        }

        // A new or null entry gets an empty table. A cached asset that is missing or destroyed is
        // reloaded here. A still-absent type is then loaded below, with a warning in debug builds
        // when it cannot be found.
        if (!map.ContainsKey(file))
        {
            map.Add(file, new Dictionary<Type, Object>());
        }
        else if (map[file] == null)
        {
            map[file] = new Dictionary<Type, Object>();
        }
        else if (!map[file].ContainsKey(type) || map[file][type] == null)
        {
            map[file].Remove(type);
            map[file].Add(type, Resources.Load(file, type));
        }
        if (!map[file].ContainsKey(type))
        {
            var data = Resources.Load(file, type);
            if (data != null)
            {
                map[file].Add(type, data);
            }
            else
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarningFormat("Cannot find file :{0}", file);
                }
                return null;
            }
        }
        return map[file][type];
    }

    public T Load<T>(string file) where T : Object
    {
        // Same caching steps as the Type overload, keyed by typeof(T), with the result cast to T.
        var type = typeof(T);
        if (!map.ContainsKey(file))
        {
            map.Add(file, new Dictionary<Type, Object>());
        }
        else if (map[file] == null)
        {
            map[file] = new Dictionary<Type, Object>();
        }
        else if (!map[file].ContainsKey(type) || map[file][type] == null)
        {
            map[file].Remove(type);
            map[file].Add(type, Resources.Load<T>(file));
        }
        if (!map[file].ContainsKey(type))
        {
            var data = Resources.Load<T>(file);
            if (data != null)
            {
                map[file].Add(type, data);
            }
            else
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarningFormat("Cannot find file :{0}", file);
                }
                return null;
            }
        }
        return (T)map[file][type];
    }

    public void RemoveReference(string file)
    {
        // Drops the cached assets of every type for this path, so the next Load goes back to
        // Resources.
        map.Remove(file);
    }

    public void Clear()
    {
        // Pooled objects under the old holder are destroyed with it. A new holder is made, then
        // the pools and the asset cache are emptied.
        Destroy(InactiveatedParent.gameObject);
        Init(CreateInactivatedObjects(instance.transform));
        lifeModelData.Clear();
        map.Clear();
    }

    /// <summary>
    /// Paths queued by callers. Preload consumes them and clears the set.
    /// </summary>
    public HashSet<string> preloadList = new HashSet<string>();

    public void Preload(Action callback)
    {
        // The set is copied and cleared; a new set records paths already handled in this run so
        // duplicates load once, and a later Preload starts from only the paths added since.
        string[] pathList = TrimToArray(preloadList);
        preloadList.Clear();
        int index = 0;
        int max = pathList.Length;
        var objectList = new List<GameObject>();
        preload(pathList, objectList, new HashSet<string>(), index, max, callback);
    }

    void preload(string[] list, List<GameObject> ObjectList, HashSet<string> readyDone, int index, int max, Action callback)
    {
        if (index != max)
        {
            // One path is handled per step. After a load, the next step is scheduled through
            // TimerManager, which spreads the loads out instead of running them all at once.
            var path = list[index++];
            if (!readyDone.Contains(path))
            {
                readyDone.Add(path);
                var res = Resources.Load(path);
                GameObject obj;
                if (res != null && Precreate(path, res, out obj))
                {
                    // Pre-created objects start at the manager's position and are collected so
                    // they can be hidden at the end.
                    obj.transform.position = transform.position;
                    ObjectList.Add(obj);
                }

                TimerManager.Instance.AddTimeEvent(1, () =>
                {
                    preload(list, ObjectList, readyDone, index, max, callback);
                });
            }
            else
            {
                preload(list, ObjectList, readyDone, index, max, callback);
            }
        }
        else
        {
            foreach (var element in ObjectList)
            {
                // Collected objects that were destroyed in the meantime are skipped. The rest are
                // moved under the inactive holder.
                if (element != null)
                {

                    element.transform.parent = InactiveatedParent;
                }
            }
            if (callback != null)
            {
                // The callback is scheduled through TimerManager rather than called directly.
                TimerManager.Instance.AddTimeEvent(1, callback);
            }
        }
    }

    string[] TrimToArray(HashSet<string> hash)
    {
        // Empty and null entries are removed from the set itself before it is copied.
        hash.Remove(string.Empty);
        hash.Remove(null);
        var stringArray = new string[hash.Count];
        hash.CopyTo(stringArray);
        return stringArray;
    }

    bool Precreate(string fullPath, Object asset, out GameObject result)
    {
        result = null;
        // Routing is by path substring. "Model/Hero" is pooled, while "Model/animation/Run"
        // matches no branch and returns false. A path that already has a pool also returns false,
        // because InstantiateModels then returns null.
        if (fullPath.Contains("Model/") && !fullPath.Contains("Model/animation/") && !fullPath.Contains("Model/Animation/"))
        {
            result = InstantiateModels(fullPath, 16);
        }
        else if (fullPath.Contains("SFX/") && !fullPath.Contains("SFX/_Animation/"))
        {
            result = InstantiateModels(fullPath, 16);
        }
        else if (fullPath.Contains("UILocal/Prefabs/"))
        {
            result = utls.Utilities.Create(fullPath, null, false);
        }
        else if (fullPath.Contains("Material/"))
        {
            var source = asset as Material;
            if (source != null)
            {
                // A material is kept alive by placing it on a new GameObject's MeshRenderer.
                result = new GameObject();
                var mesh = result.AddComponent<MeshRenderer>();
                mesh.material = source;
            }
        }
        return result != null;
    }

    /// <summary>
    /// Fixed slots of instances. pooled holds the indices of slots that are free, and Get scans
    /// round-robin starting after the last slot handed out.
    /// </summary>
    class ModelPool
    {
        private Transform modelParent;
        private Transform poolParent;
        private GameObject source;
        public List<GameObject> list;
        public HashSet<int> pooled;
        private int current;
        public ModelPool(Transform _modelParent, Transform _poolParent, GameObject _source, int poolSize)
        {
            modelParent = _modelParent;
            poolParent = _poolParent;
            source = _source;
            list = new List<GameObject>(poolSize);
            pooled = new HashSet<int>();
            for (int i = 0; i < poolSize; i++)
            {
                // New instances sit under the model parent until the scheduled SetChild moves the
                // free ones under the pool parent.
                var go = Instantiate(source);
                go.transform.parent = modelParent;
                list.Add(go);
                pooled.Add(i);
            }
            TimerManager.Instance.AddTimeEvent(1, SetChild);
        }

        void SetChild()
        {
            // Only slots still free at this point are moved. Ones handed out in the meantime keep
            // their parent.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var go = list[i];
                if (pooled.Contains(i))
                {
                    go.transform.parent = poolParent;
                }
            }
        }

        public bool NoMore
        {
            get { return pooled.Count == 0; }
        }

        void GrowIfNeeded()
        {
            // The pool doubles with a floor of 32: 16 slots grow to 32, and 32 grow to 64.
            var newSize = Mathf.Max(list.Count << 1, 32);
            for (int i = list.Count; i < newSize; i++)
            {
                var go = Instantiate(source);
                go.transform.parent = modelParent;
                list.Add(go);
                pooled.Add(i);
            }
            TimerManager.Instance.AddTimeEvent(1, SetChild);
        }

        int nextIndex
        {
            get
            {
                var next = current + 1;
                // Wraps around at the end: with 16 slots, current 15 moves to 0. Because current
                // starts at 0, the first Get tries slot 1 first and slot 0 last.
                if (next == list.Count)
                    next = 0;
                return current = next;
            }
        }

        public GameObject Get()
        {
            if (NoMore)
                GrowIfNeeded();

            int index = nextIndex;

            int count = 0;
            // Growing whenever no slot is free guarantees at least one free index, so the scan
            // finds it within list.Count steps.
            while (!pooled.Contains(index))
            {
                ++count;
                if (count >= list.Count)
                {
                    Debug.LogError("No pooled object.");
                    return null;
                }

                index = nextIndex;
            }

            pooled.Remove(index);
            return list[index];
        }

        public void Return(GameObject go)
        {
            // Slots are matched by reference. An object not from this pool is destroyed, and
            // returning the same object twice has no extra effect on the set.
            var index = list.IndexOf(go);
            if (index != -1)
            {
                go.transform.parent = poolParent;
                pooled.Add(index);
            }
            else
            {
                Debug.Log("found gameObject not in pool :" + go.name);
                Destroy(go);
            }
        }

    }



}
