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
            ["Game"] = () => Game(),
            // the battle scene with the debug panels: a MainManager for the tuning values GameManager
            // reads (its main panel closed), the battle's objects, and a UIRoot entering DebugPanel
            ["Debug"] = () =>
            {
                new GameObject("MainManager").AddComponent<MainManager>();
                TinyTeam.UI.TTUIPage.ClosePage<MainPanel>();
                Game();
                var canvas = new GameObject("Canvas", typeof(RectTransform));
                canvas.SetActive(false);
                canvas.AddComponent<UIRoot>().type = UIPanelType.DebugPanel;
                canvas.SetActive(true);
            },
            ["CardEditor"] = () =>
            {
                MainCamera();
                new GameObject("CardEditCore").AddComponent<CardEditCore>();
            },
            // the level-map editor: its canvas view holds EditMinniMap
            ["MapEditor"] = () =>
            {
                MainCamera();
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("PrefabsEditor/MapEditor/EditMinniMap")).name = "Canvas";
            },
            ["MiniMap"] = () =>
            {
                MainCamera();
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/MiniMap/MiniMap")).name = "Canvas";
            },
            ["Loading"] = () =>
            {
                MainCamera();
                new GameObject("LoaderCallback").AddComponent<LoaderCallback>();
            },
        };

        static void Game()
        {
            // the battle camera looks down at the map from the player's side
            var camera = MainCamera().transform;
            camera.position = new Vector3(0, 28, -22);
            camera.LookAt(Vector3.zero);
            // the objects the battle scene held for conversion into the ECS world
            var state = Converted("GameStateData");
            state.AddComponent<GameStateDataAuthoring>().state = GameState.Playing;
            state.SetActive(true);
            var sp = Converted("SPPrefData");
            var prefs = sp.AddComponent<SPPrefDataAuthoring>();
            prefs.Shadow = Resources.Load<GameObject>("Prefabs/Game/SP/Shadow");
            prefs.HP_Green = Resources.Load<GameObject>("Prefabs/Game/SP/HP_Green");
            prefs.HP_Red = Resources.Load<GameObject>("Prefabs/Game/SP/HP_Red");
            sp.SetActive(true);
            new GameObject("GameManager").AddComponent<GameManager>();
        }

        /// <summary>An inactive object that converts itself into an entity (tagged Tag_Inited, so a battle's teardown removes it) once activated.</summary>
        static GameObject Converted(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<Unity.Entities.ConvertToEntity>();
            go.AddComponent<Tag_InitedAuthoring>();
            return go;
        }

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
