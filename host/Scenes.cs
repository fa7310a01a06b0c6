using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>The scene builders by scene name (EngineHost.SceneBuilder calls <see cref="Build"/>).</summary>
    public static class Scenes
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>Each builder class registers its scenes, prefabs and Resources here.</summary>
        static Scenes()
        {
            MenuScene.Register();
            DailyScenes.Register();
            OnlineScene.Register();
            RaceScene.Register();
        }

        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        /// <summary>Builds the named scene's objects; an unknown name prints an error line and builds nothing.</summary>
        public static void Build(string sceneName)
        {
            Action build;
            if (builders.TryGetValue(sceneName, out build))
                build();
            else
                Debug.LogError("No scene named \"" + sceneName + "\"");
        }
    }
}
