// Stand-in for the Unity engine's Resources: the assets of a Resources folder, read from the program's Resources
// folder (src/Resources, copied beside the program), one JSON file an asset path, and the prefabs that the host
// builds in code. A path with neither loads null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset) && asset)
                return asset;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            asset = File.Exists(file) ? Serializer.ReadAsset(File.ReadAllText(file)) : null;
            if (asset != null)
                asset.name = Path.GetFileName(path);
            loaded[path] = asset;
            return asset;
        }

        internal static void Add(string path, Object asset)
        {
            loaded[path] = asset;
        }

        /// <summary>Unloads every asset: those still held elsewhere compare equal to null, and load again.</summary>
        internal static void Reset()
        {
            foreach (var asset in loaded.Values)
                if (asset != null)
                    asset.destroyed = true;
            loaded.Clear();
        }

        /// <summary>Every object of the type that exists now: the assets loaded, the prefabs' parts and the scenes' objects, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var asset in loaded.Values)
            {
                var prefab = asset as GameObject;
                if (prefab)
                    Collect(prefab, found);
                else if (asset is T && asset)
                    found.Add((T)asset);
            }
            foreach (var go in Engine.LiveGameObjects())
                if (go.transform.parent == null)
                    Collect(go, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject root, List<T> found) where T : Object
        {
            foreach (var t in root.transform.SelfAndDescendants())
            {
                if (t.gameObject is T)
                    found.Add(t.gameObject as T);
                foreach (var component in t.gameObject.GetComponents<Component>())
                    if (component is T)
                        found.Add(component as T);
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path, Type type)
        {
            var asset = Load(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest { asset = Load(path, type), isDone = true };
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
