using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Creates objects as a scene or prefab file would hold them; every scene builder uses these. Objects made while a
    /// scene is built get Awake/OnEnable when the build ends, so fields may be wired in any order.
    /// </summary>
    public static class Build
    {
        /// <summary>A new object, under the parent (a GameObject or any of its components) when one is given, inactive
        /// when asked.</summary>
        public static GameObject Obj(string name, Object parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(Of(parent), false);
            if (!active)
                go.SetActive(false);
            return go;
        }

        static Transform Of(Object parent)
        {
            return parent is GameObject go ? go.transform : ((Component)parent).transform;
        }

        /// <summary>A new object holding a T.</summary>
        public static T Add<T>(string name, Object parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        /// <summary>A T on the object of an existing component (several scripts on one object).</summary>
        public static T Add<T>(Component on) where T : Component
        {
            return on.gameObject.AddComponent<T>();
        }

        public static Text Text(string name, Object parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Image(string name, Object parent)
        {
            return Add<Image>(name, parent);
        }

        /// <summary>The root of a prefab template: out of the scene from the start (parent children to it before
        /// adding their components).</summary>
        public static GameObject Prefab(string name)
        {
            return EngineHost.Prefab(new GameObject(name));
        }

        /// <summary>count children "name0".."name(count-1)", each holding a T (a GameObject when T is GameObject).</summary>
        public static T[] Many<T>(string name, Object parent, int count) where T : Object
        {
            T[] items = new T[count];
            for (int i = 0; i < count; i++)
            {
                GameObject go = Obj(name + i, parent);
                items[i] = typeof(T) == typeof(GameObject) ? (T)(Object)go
                    : typeof(T) == typeof(Transform) ? (T)(Object)go.transform : (T)(Object)go.AddComponent(typeof(T));
            }
            return items;
        }

        /// <summary>
        /// Fills the serialised fields of a scene component that are still unset, as the scene's references would:
        /// a GameObject, Transform, engine component or UI motion field gets a child object named after the field
        /// (holding that component); art gets a blank placeholder; strings, arrays, lists and [Serializable] classes
        /// get what Unity's loader gives an unset field ("", empty, new). Fields of the game's own component or asset
        /// types are left to the builder. The GameObject fields named in <paramref name="inactive"/> start hidden; a name
        /// there prefixed with "-" is left unset (a reference the script makes at run time).
        /// </summary>
        public static void Wire(Component c, params string[] inactive)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.GetValue(c) is object current && !(current is Object o && o == null))
                    continue;
                if (Array.IndexOf(inactive, "-" + f.Name) >= 0)
                    continue;
                object value = Unset(f.FieldType, f.Name, c);
                if (value != null)
                    f.SetValue(c, value);
            }
            foreach (string name in inactive)
            {
                if (name.StartsWith("-"))
                    continue;
                FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object value = f == null ? null : f.GetValue(c) as Object;
                GameObject go = value as GameObject ?? (value as Component)?.gameObject;
                if (go == null)
                    throw new ArgumentException(c.GetType().Name + " has no object field " + name);
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the named fields (still unset) with children of <paramref name="parent"/>, as <see cref="Wire"/> would
        /// under the component itself: to group a screen's parts under its panels.
        /// </summary>
        public static void Place(Component c, Object parent, params string[] fields)
        {
            foreach (string name in fields)
            {
                FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null)
                    throw new ArgumentException(c.GetType().Name + " has no field " + name);
                if (!(f.GetValue(c) is Object o && o != null))
                    f.SetValue(c, Unset(f.FieldType, name, Of(parent)));
            }
        }

        /// <summary>Engine components (UI, camera, audio...) and UI motions: a scene's plain parts.</summary>
        static bool SceneUI(Type type)
        {
            return (type.Namespace != null && type.Namespace.StartsWith("UnityEngine")) || typeof(EMBaseMotion).IsAssignableFrom(type);
        }

        /// <summary>Fields Unity serialises: public or [SerializeField], neither static, readonly nor [NonSerialized].</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                        yield return f;
        }

        static object Unset(Type type, string name, Component owner)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (type == typeof(GameObject))
                return Obj(name, owner);
            if (type == typeof(Transform))
                return Obj(name, owner).transform;
            if (typeof(Component).IsAssignableFrom(type))
                return SceneUI(type) ? Obj(name, owner).AddComponent(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                return typeof(ScriptableObject).IsAssignableFrom(type) ? null : Assets.Blank(type, name);
            if (type.IsClass && type.IsSerializable && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return null;
        }
    }
}
