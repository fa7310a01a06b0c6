using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The catalogue assets the scenes reference, read from Application.dataPath/Data/Catalogue/&lt;TypeName&gt;.json
    /// (one JSON object of assets by name). Each asset is made as Unity would load it (ScriptableObject.CreateInstance,
    /// or new for a plain [Serializable] class), named, and its serialised fields filled: numbers, strings, bools,
    /// enums by name, Color [r,g,b,a], Vector2/3 [x,y(,z)], arrays and lists, nested [Serializable] classes, another
    /// asset as "TypeName:assetName", a prefab as "prefab:name". Art (Sprite, Texture, AudioClip) is a blank
    /// placeholder, named by the string given or left out. Kept until the engine is reset.
    /// </summary>
    public static class Assets
    {
        static readonly Dictionary<Type, List<object>> lists = new Dictionary<Type, List<object>>();
        static readonly Dictionary<Type, Dictionary<string, object>> byName = new Dictionary<Type, Dictionary<string, object>>();
        static readonly Dictionary<string, JsonElement?> files = new Dictionary<string, JsonElement?>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static Assets()
        {
            EngineHost.Resetting += Clear;
        }

        static void Clear()
        {
            lists.Clear();
            byName.Clear();
            files.Clear();
        }

        public static string Folder
        {
            get { return Path.Combine(Application.dataPath, "Data/Catalogue"); }
        }

        /// <summary>The named asset of type T; throws when the catalogue has none.</summary>
        public static T Get<T>(string name)
        {
            return (T)Get(typeof(T), name);
        }

        /// <summary>Every asset of type T, in file order.</summary>
        public static T[] All<T>()
        {
            List<object> list = Load(typeof(T));
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
                result[i] = (T)list[i];
            return result;
        }

        public static object Get(Type type, string name)
        {
            Load(type);
            object asset;
            if (!byName[type].TryGetValue(name, out asset))
                throw new KeyNotFoundException("No " + type.Name + " named \"" + name + "\" in " + Folder);
            return asset;
        }

        /// <summary>The entry names of Catalogue/&lt;typeName&gt;.json in file order (none when there is no file).</summary>
        public static string[] Names(string typeName)
        {
            List<string> names = new List<string>();
            JsonElement? file = File(typeName);
            if (file.HasValue)
                foreach (JsonProperty p in file.Value.EnumerateObject())
                    names.Add(p.Name);
            return names.ToArray();
        }

        /// <summary>
        /// Sets the fields given in entry <paramref name="entry"/> of Catalogue/&lt;type of target&gt;.json on a scene
        /// component (or any object); the fields it leaves out keep their values. A plain string for a GameObject,
        /// Transform or component field names a child of the component's object (made when missing). False when the
        /// catalogue has no such entry.
        /// </summary>
        public static bool Fill(object target, string entry)
        {
            JsonElement? file = File(target.GetType().Name);
            JsonElement value;
            if (!file.HasValue || !file.Value.TryGetProperty(entry, out value))
                return false;
            FillFields(target, value, false, target as Component, 0);
            return true;
        }

        /// <summary>A blank placeholder of an art type (Sprite, Texture, AudioClip...), or null when it cannot be made.</summary>
        public static Object Blank(Type type, string name)
        {
            if (typeof(Texture).IsAssignableFrom(type))
            {
                Texture2D texture = new Texture2D(1, 1);
                texture.name = name;
                return texture;
            }
            if (type == typeof(Sprite))
            {
                Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        static JsonElement? File(string typeName)
        {
            JsonElement? file;
            if (files.TryGetValue(typeName, out file))
                return file;
            string path = Path.Combine(Folder, typeName + ".json");
            file = null;
            if (System.IO.File.Exists(path))
                file = JsonDocument.Parse(System.IO.File.ReadAllText(path)).RootElement.Clone();
            files[typeName] = file;
            return file;
        }

        /// <summary>Makes every asset of the type first, then fills them, so assets may refer to each other.</summary>
        static List<object> Load(Type type)
        {
            List<object> list;
            if (lists.TryGetValue(type, out list))
                return list;
            JsonElement? file = File(type.Name);
            if (!file.HasValue)
                throw new FileNotFoundException("No catalogue file " + type.Name + ".json in " + Folder);

            list = new List<object>();
            Dictionary<string, object> names = new Dictionary<string, object>();
            lists[type] = list;
            byName[type] = names;
            foreach (JsonProperty p in file.Value.EnumerateObject())
            {
                object asset = Create(type, p.Name);
                list.Add(asset);
                names[p.Name] = asset;
            }
            foreach (JsonProperty p in file.Value.EnumerateObject())
                FillFields(names[p.Name], p.Value, true, null, 0);
            return list;
        }

        static object Create(Type type, string name)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            object plain = Activator.CreateInstance(type, true);
            FieldInfo nameField = type.GetField("name");
            if (nameField != null && nameField.FieldType == typeof(string))
                nameField.SetValue(plain, name);
            return plain;
        }

        /// <summary>
        /// With defaults (a loaded asset), the fields left out get what Unity's loader gives them: empty arrays and
        /// lists, new nested [Serializable] objects, blank art; asset and prefab references stay null.
        /// </summary>
        static void FillFields(object target, JsonElement json, bool defaults, Component owner, int depth)
        {
            string context = target is Object o ? o.name : target.GetType().Name;
            foreach (FieldInfo f in Build.Fields(target.GetType()))
            {
                JsonElement value;
                if (json.TryGetProperty(f.Name, out value))
                {
                    try
                    {
                        f.SetValue(target, Convert(value, f.FieldType, owner, depth));
                    }
                    catch (Exception e) when (!(e is KeyNotFoundException || e is FileNotFoundException))
                    {
                        throw new FormatException("Catalogue value " + context + "." + f.Name + " (" + value + "): " + e.Message, e);
                    }
                }
                else if (defaults && f.GetValue(target) == null)
                {
                    object empty = Default(f.FieldType, context + "_" + f.Name, depth);
                    if (empty != null)
                        f.SetValue(target, empty);
                }
            }
        }

        static object Default(Type type, string name, int depth)
        {
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
                return IsArt(type) ? Blank(type, name) : null;
            if (type.IsClass && type != typeof(string) && type.IsSerializable && depth < 5
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object nested = Activator.CreateInstance(type, true);
                FillFields(nested, JsonDocument.Parse("{}").RootElement, true, null, depth + 1);
                return nested;
            }
            return null;
        }

        /// <summary>Art: engine objects that are neither assets of the catalogue, scene objects nor materials.</summary>
        static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)
                && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(Object)
                && type != typeof(Material) && type != typeof(PhysicMaterial);
        }

        static object Convert(JsonElement v, Type type, Component owner, int depth)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(long)) return v.GetInt64();
            if (type == typeof(float)) return (float)v.GetDouble();
            if (type == typeof(double)) return v.GetDouble();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            if (type == typeof(Color))
            {
                float[] c = Floats(v);
                return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
            }
            if (type == typeof(Vector3))
            {
                float[] c = Floats(v);
                return new Vector3(c[0], c[1], c.Length > 2 ? c[2] : 0f);
            }
            if (type == typeof(Vector2))
            {
                float[] c = Floats(v);
                return new Vector2(c[0], c[1]);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement e in v.EnumerateArray())
                    array.SetValue(Convert(e, element, owner, depth + 1), i++);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement e in v.EnumerateArray())
                    list.Add(Convert(e, type.GetGenericArguments()[0], owner, depth + 1));
                return list;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return SceneObject(v.GetString(), type, owner);
            if (typeof(Object).IsAssignableFrom(type))
                return Reference(v.GetString(), type);
            if (v.ValueKind == JsonValueKind.Object)
            {
                object nested = Activator.CreateInstance(type, true);
                FillFields(nested, v, true, owner, depth + 1);
                return nested;
            }
            throw new FormatException("cannot read a " + type.Name);
        }

        static float[] Floats(JsonElement v)
        {
            float[] values = new float[v.GetArrayLength()];
            int i = 0;
            foreach (JsonElement e in v.EnumerateArray())
                values[i++] = (float)e.GetDouble();
            return values;
        }

        /// <summary>"prefab:name" is a prefab template; any other name is a child of the owner's object.</summary>
        static object SceneObject(string text, Type type, Component owner)
        {
            GameObject go;
            if (text.StartsWith("prefab:"))
            {
                string name = text.Substring("prefab:".Length);
                go = Prefabs.Get(name);
                if (go == null)
                    throw new KeyNotFoundException("No prefab named \"" + name + "\"");
            }
            else
            {
                if (owner == null)
                    throw new FormatException("\"" + text + "\" is not a prefab");
                Transform child = owner.transform.Find(text);
                if (child == null)
                {
                    child = new GameObject(text).transform;
                    child.SetParent(owner.transform, false);
                }
                go = child.gameObject;
            }
            if (type == typeof(GameObject))
                return go;
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        /// <summary>"TypeName:assetName" for catalogue assets; a plain name for blank art.</summary>
        static object Reference(string text, Type type)
        {
            int colon = text.IndexOf(':');
            if (colon < 0)
            {
                if (IsArt(type))
                    return Blank(type, text);
                return Get(type, text);
            }
            Type assetType = FindType(text.Substring(0, colon));
            object asset = Get(assetType, text.Substring(colon + 1));
            if (!type.IsInstanceOfType(asset))
                throw new FormatException(text + " is not a " + type.Name);
            return asset;
        }

        static Type FindType(string name)
        {
            Type type;
            if (types.TryGetValue(name, out type))
                return type;
            foreach (Assembly a in new[] { typeof(AllData).Assembly, typeof(Object).Assembly })
            {
                type = a.GetType(name);
                if (type != null)
                    break;
            }
            if (type == null)
                throw new FormatException("Unknown asset type " + name);
            types[name] = type;
            return type;
        }
    }
}
