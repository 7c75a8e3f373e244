// Engine stand-in: Resources.Load from the Resources folder beside the program (tables, views, placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        /// <summary>The folder that stands for the project's Resources folders.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static bool IsCached(Object asset) { return s_Cache.ContainsValue(asset); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string file = Path.Combine(Root, path.Replace('\\', '/'));
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Load(path, typeof(GameObject)) as GameObject;
                return go == null ? null : go.GetComponent(type);
            }
            string key = path + "|" + (typeof(ScriptableObject).IsAssignableFrom(type) ? type.FullName : "");
            if (s_Cache.TryGetValue(key, out var cached) && cached != null && type.IsInstanceOfType(cached)) return cached;
            Object asset = null;
            // Only .json, .png and .wav files become assets here; Unity loads any imported asset
            // type.
            if (File.Exists(file + ".json") && (type == typeof(Object) || type == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                string json = File.ReadAllText(file + ".json");
                if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
                {
                    var so = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(json, so);
                    asset = so;
                }
                else if (ViewLoader.IsView(json)) asset = ViewLoader.Build(json, path);
            }
            else if (File.Exists(file + ".png") && (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type)))
                asset = Placeholders.Texture(file + ".png");
            else if (File.Exists(file + ".wav") && (type == typeof(Object) || type == typeof(AudioClip)))
                asset = Placeholders.Clip(file + ".wav");
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            s_Cache[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            var names = Directory.GetFiles(dir).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct().OrderBy(n => n, StringComparer.Ordinal);
            return names.Select(n => Load(path.TrimEnd('/') + "/" + n, type)).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// This does nothing here, and the cache keeps the asset; Unity's UnloadAsset frees the
        /// asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }
}
