/*
 * Resource helpers. Create loads a prefab from Resources and instantiates it under a parent,
 * optionally inactive. Load and RemoveReference keep a reference count per path over
 * Resources.Load: every Load of a path adds one, every RemoveReference takes one away, and the
 * cached asset is dropped when the count reaches zero, so a later Load reads it again.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace utls
{
    public static class Utilities
    {
        /// <summary>
        /// Assets loaded through Load, keyed by path; an entry lives while its count is above zero.
        /// </summary>
        private static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static Dictionary<string, int> references = new Dictionary<string, int>();

        /// <summary>
        /// 加载并实例化预设
        /// </summary>
        /// <param name="path">Resources下的路径</param>
        /// <param name="parent">父节点，可为null</param>
        /// <param name="inactive">是否关闭</param>
        /// <returns>实例，找不到预设时为null</returns>
        public static GameObject Create(string path, Transform parent, bool inactive)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarningFormat("Utilities.Create: cannot find prefab {0}", path);
                return null;
            }

            // Under an inactive parent (ModelManager's holder) the copy gets no Awake, so a pool
            // template stays untouched until it is copied again.
            GameObject go = Object.Instantiate(prefab, parent);
            // The clone keeps the prefab's name, without Unity's "(Clone)" suffix.
            go.name = prefab.name;
            go.SetActive(!inactive);
            return go;
        }

        /// <summary>
        /// 加载资源并增加引用计数
        /// </summary>
        /// <returns>资源，找不到时为null（不计数）</returns>
        public static T Load<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path))
                return null;

            Object asset;
            // A destroyed or different-typed cache entry is loaded again; the count carries on.
            if (!assets.TryGetValue(path, out asset) || asset == null || !(asset is T))
            {
                asset = Resources.Load<T>(path);
                if (asset == null)
                {
                    if (Debug.isDebugBuild)
                        Debug.LogWarningFormat("Utilities.Load: cannot find {0}", path);
                    return null;
                }
                assets[path] = asset;
            }

            int count;
            references.TryGetValue(path, out count);
            references[path] = count + 1;
            return (T)asset;
        }

        /// <summary>
        /// 减少引用计数，归零时释放缓存
        /// </summary>
        public static void RemoveReference(string path)
        {
            int count;
            // A path that was never loaded, or is already released, is ignored.
            if (string.IsNullOrEmpty(path) || !references.TryGetValue(path, out count))
                return;

            if (count > 1)
            {
                references[path] = count - 1;
            }
            else
            {
                references.Remove(path);
                assets.Remove(path);
            }
        }
    }
}
