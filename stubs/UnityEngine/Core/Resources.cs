// Stand-in for Unity's Resources (UnityEngine): prefabs from Assets/Resources/<path>.prefab.json, blank other assets, headless.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // A GameObject (or a component of its root) comes from the prefab file, null if there is none;
        // any other asset type is a blank placeholder named after the path. Each is loaded once.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            bool prefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface;
            string file = Path.Combine(Application.dataPath, "Resources", path + ".prefab.json");
            string key = prefab ? file : type.FullName + ":" + path;
            if (!s_Loaded.TryGetValue(key, out Object asset) || !Object.Alive(asset))
            {
                if (prefab)
                {
                    if (!File.Exists(file))
                    {
                        return null;
                    }
                    asset = PrefabReader.Read(file);
                }
                else
                {
                    if (type.IsAbstract)
                    {
                        return null;
                    }
                    asset = (Object)Activator.CreateInstance(type);
                    asset.name = path;
                }
                s_Loaded[key] = asset;
            }
            return prefab && type != typeof(Object) && type != typeof(GameObject) ? ((GameObject)asset).GetComponent(type) : asset;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Clear() { s_Loaded.Clear(); }
    }
}
