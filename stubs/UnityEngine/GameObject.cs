// Stand-in for the Unity engine: GameObject (components, tag, layer, active state), Component and Behaviour.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true;
		internal bool kept;     // DontDestroyOnLoad
		internal bool isAsset;  // a prefab: outside the scene, never sent messages

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			EngineHost.Register(this);
		}

		/// <summary>
		/// Any tag is accepted; Unity throws when the tag is not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeSelfRaw; } }

		public bool activeInHierarchy
		{
			get { return activeSelfRaw && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Awake/OnEnable or OnDisable on the hierarchy's behaviours as it becomes active or inactive.</summary>
		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			activeSelfRaw = value;
			EngineHost.SyncTree(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component (and those its [RequireComponent] names); an active object awakes it at once.</summary>
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (!(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
				return transform;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type needed in rc.types)
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb) EngineHost.Sync(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default(T);
		}

		/// <summary>This object's and its descendants' components, depth first; active objects only unless asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T t) found.Add(t);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, includeInactive, found);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// An undefined tag finds nothing here, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineHost.Live())
				if (go.activeInHierarchy && go.tag == tag) found.Add(go);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool enabledRaw = true;

		/// <summary>Switching it on an active, awoken MonoBehaviour calls OnEnable / OnDisable.</summary>
		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (enabledRaw == value) return;
				enabledRaw = value;
				if (this is MonoBehaviour mb) EngineHost.Sync(mb);
			}
		}
	}
}
