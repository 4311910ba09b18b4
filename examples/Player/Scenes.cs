// The host's part: the start objects of each scene, as the scenes in the Unity project held them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayerHost
{
    public static class Scenes
    {
        /// <summary>Scene name → what the scene held at start.</summary>
        public static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
        {
            ["Main"] = () =>
            {
                MainCamera();
                new GameObject("MainManager").AddComponent<MainManager>();
            },
            ["Game"] = () =>
            {
                MainCamera();
                new GameObject("GameManager").AddComponent<GameManager>();
            },
            ["Loading"] = () =>
            {
                MainCamera();
                new GameObject("LoaderCallback").AddComponent<LoaderCallback>();
            },
        };

        public static Camera MainCamera()
        {
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            return go.AddComponent<Camera>();
        }

        /// <summary>The engine's scene builder: false for a name the project has no scene for.</summary>
        public static bool Build(string name)
        {
            if (!All.TryGetValue(name, out var build)) return false;
            build();
            return true;
        }
    }
}
