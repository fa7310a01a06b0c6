// Stand-in for the Unity engine: scene loading (SceneManager, Scene, LoadSceneMode) and the UnityAction delegate.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }
		public string name { get; }
	}

	public class SceneManager
	{
		static Scene active = new Scene("");

		/// <summary>Raised after a loaded scene's objects have had Awake and OnEnable.</summary>
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return active; }

		/// <summary>Loads at the end of the frame (EngineHost): the old scene's objects are destroyed, EngineHost.SceneBuilder
		/// builds the new one.</summary>
		public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }

		internal static Scene Activate(string name)
		{
			active = new Scene(name);
			return active;
		}

		internal static void RaiseLoaded(Scene scene)
		{
			if (sceneLoaded == null) return;
			foreach (Delegate d in sceneLoaded.GetInvocationList())
			{
				try { ((UnityAction<Scene, LoadSceneMode>)d)(scene, LoadSceneMode.Single); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		internal static void Restart()
		{
			active = new Scene("");
			sceneLoaded = null;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
