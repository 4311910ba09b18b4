/*
 * Loads a scene through the Loading scene: Load raises OnSceneUnLoaded for the scene being left,
 * records whether the battle scene comes next (gameParam.isGame), and opens the Loading scene,
 * whose LoaderCallback calls LoaderCallback on its first Update to load the target.
 */
using System;
using UnityEngine.SceneManagement;

public static class Loader
{
    public enum Scene
    {
        Main,
        Game,
        Loading,
    }

    /// <summary>
    /// Raised when a scene is left through Load, while gameParam.isGame still describes that scene.
    /// </summary>
    public static event EventHandler OnSceneUnLoaded;

    private static Action onLoaderCallback;

    /// <summary>
    /// isAsync, fadeTime and fadeColor describe the transition screen, which has nothing to draw here.
    /// </summary>
    public static void Load(Scene scene, bool isAsync, float fadeTime, string fadeColor)
    {
        OnSceneUnLoaded?.Invoke(null, EventArgs.Empty);
        if (GameDataManager.gameParam != null)
        {
            GameDataManager.gameParam.isGame = scene == Scene.Game;
        }
        onLoaderCallback = () => SceneManager.LoadScene(scene.ToString());
        SceneManager.LoadScene(Scene.Loading.ToString());
    }

    public static void LoaderCallback()
    {
        if (onLoaderCallback != null)
        {
            var callback = onLoaderCallback;
            onLoaderCallback = null;
            callback();
        }
    }
}
