// Stand-in for the Unity engine: the base Object (destroyed equals null, Destroy, Instantiate, Find) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>Destroys at the end of the frame, or t seconds (game time) later.</summary>
		public static void Destroy(Object obj, float t = 0f) { EngineHost.QueueDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { EngineHost.KeepOnLoad(target); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, default); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, default); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }

		/// <summary>Objects on active GameObjects only, as in Unity.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.Live())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static T FindObjectOfType<T>() where T : Object { T[] all = FindObjectsOfType<T>(); return all.Length > 0 ? all[0] : null; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineHost.Send(so, "Awake");
			EngineHost.Send(so, "OnEnable");
			return so;
		}
	}

	/// <summary>
	/// Instantiate: copies a GameObject hierarchy with its components, then their serialised fields (public ones and
	/// [SerializeField] ones, not [NonSerialized]; every field of the engine's own components); references to
	/// objects inside the copied hierarchy point at their copies, lists, arrays and [Serializable] classes are
	/// copied deep, other values (dictionaries, delegates...) keep the copy's own initial value.
	/// </summary>
	static class Cloner
	{
		static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("Instantiate: the original is null");
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)original).gameObject;
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				GameObject root;
				EngineHost.loading++;
				try
				{
					root = CopyTree(src, map);
					root.name = src.name + "(Clone)";
					foreach (KeyValuePair<object, object> pair in map)
						if (pair.Key is Component c && !(c is Transform))
							CopyFields(c, pair.Value, map, 0);
					Transform t = root.transform;
					if (parent != null)
						t.SetParent(parent, false);
					else
					{
						t.localPosition = src.transform.position;
						t.localRotation = src.transform.rotation;
					}
					if (position.HasValue)
					{
						t.position = position.Value;
						t.rotation = rotation;
					}
				}
				finally { EngineHost.loading--; }
				EngineHost.SyncTree(root);
				return (Object)map[original];
			}
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, null, 0);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfRaw = src.activeSelf;
			if (src.transform is RectTransform rs)
				((RectTransform)go.AddComponent(typeof(RectTransform))).anchoredPosition = rs.anchoredPosition;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = t;
			for (int i = 1; i < src.components.Count; i++)
			{
				Component c = src.components[i];
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)copy).enabledRaw = b.enabled;
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(t, false);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type type = from.GetType(); type != null && type != typeof(object) && type != typeof(Object) && type != typeof(Component)
				&& type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				bool engineType = type.Namespace != null && type.Namespace.StartsWith("UnityEngine") && type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = CopyValue(f.GetValue(from), map, depth);
					if (v != Skip) f.SetValue(to, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the copy here, whereas Unity's own serialiser turns a
			// null field whose type is a [Serializable] class into a new default instance when it
			// instantiates.
			if (v == null || v is string || v is ValueType) return v;
			if (v is Object o) return map != null && map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (depth > 10) return Skip;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map, depth + 1);
					if (e != Skip) copy.SetValue(e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e = CopyValue(item, map, depth + 1);
					copy.Add(e == Skip ? null : e);
				}
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(v is IEnumerable))
			{
				// The copy takes the value's runtime type, whereas Unity's serialiser writes a
				// [Serializable] field by its declared type, so a subclass instance would come
				// back as the base class there.
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return Skip;
		}
	}
}
