using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The prefab templates the game instantiates (list items, models...), by name: each is built once per engine
    /// reset by the builder registered under its name (the car prefabs come from <see cref="CarPrefabs"/>).
    /// </summary>
    public static class Prefabs
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

        static Prefabs()
        {
            EngineHost.Resetting += built.Clear;
        }

        /// <summary>The builder makes the root with <see cref="Build.Prefab"/>, then its children and components.</summary>
        public static void Register(string name, Func<GameObject> build)
        {
            builders[name] = build;
        }

        /// <summary>The prefab, or null when no builder has that name.</summary>
        public static GameObject Get(string name)
        {
            RuntimeHelpers.RunClassConstructor(typeof(Scenes).TypeHandle);
            GameObject prefab;
            if (built.TryGetValue(name, out prefab) && prefab != null)
                return prefab;
            prefab = CarPrefabs.Find(name);
            Func<GameObject> build;
            if (prefab == null && builders.TryGetValue(name, out build))
                prefab = build();
            if (prefab != null)
                built[name] = prefab;
            return prefab;
        }

        /// <summary>The prefab's component T; throws when the prefab is unknown.</summary>
        public static T Get<T>(string name) where T : Component
        {
            GameObject prefab = Get(name);
            if (prefab == null)
                throw new KeyNotFoundException("No prefab named \"" + name + "\"");
            return prefab.GetComponent<T>();
        }
    }

    /// <summary>
    /// The Resources folder: Resources.Load(name) asks <see cref="Load"/> (EngineHost.ResourceLoader), which builds
    /// the registered object once per engine reset; the engine makes it a prefab.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

        static Resources()
        {
            EngineHost.Resetting += built.Clear;
        }

        public static void Register(string name, Func<GameObject> build)
        {
            builders[name] = build;
        }

        public static Object Load(string path, Type type)
        {
            RuntimeHelpers.RunClassConstructor(typeof(Scenes).TypeHandle);
            GameObject go;
            if (!built.TryGetValue(path, out go) || go == null)
            {
                Func<GameObject> build;
                if (!builders.TryGetValue(path, out build))
                    return null;
                go = build();
                built[path] = go;
            }
            if (type == null || type.IsInstanceOfType(go))
                return go;
            return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }
    }
}
