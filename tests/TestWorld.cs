using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Resets the stand-in engine and the game's static state, and points the save folder at a fresh
/// temporary directory, so each test starts like a first launch.
/// </summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string SaveDir;

    protected TestWorld()
    {
        SaveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        Engine.Reset();
        TinyTeam.UI.TTUIRoot.Clear();
        ResetSingletons();
        GameDataManager.gameParam = null;
        Debug.Output = null;
        Debug.Lines.Clear();
    }

    /// <summary>Forgets every plain singleton of the game (they are made again on first use).</summary>
    static void ResetSingletons()
    {
        foreach (var t in typeof(GameDataManager).Assembly.GetTypes())
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                    b.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>Starts a scene as the Player does, and runs its first frame.</summary>
    protected PlayerHost.Host Start(string scene, string dataPath = null)
    {
        var host = new PlayerHost.Host { Out = new StringWriter() };
        host.Start(scene, dataPath);
        Engine.Frame();
        return host;
    }

    protected static Unity.Entities.EntityManager Em => Unity.Entities.World.DefaultGameObjectInjectionWorld.EntityManager;
    protected static Unity.Entities.Entity[] With<T>() => Em.CreateEntityQuery(typeof(T)).ToEntityArray(Unity.Collections.Allocator.Temp).ToArray();
    protected static RoleData Castle(MapBlockType type) => With<Tag_Build>().Select(e => Em.GetComponentData<RoleData>(e)).First(r => r.BBaseType == type);

    /// <summary>Saves a battle deck, starts Main, starts a run and clicks the first stage: the battle of that level.</summary>
    protected PlayerHost.Host StartBattle(int level = 1, params string[] deck)
    {
        GameDataManager.Instance.loadData();
        GameDataManager.gameParam.curLevel = level;
        GameDataManager.gameParam.cardsAtk.AddRange(deck.Length > 0 ? deck : new[] { "0-1-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0", "0-5-0-0" });
        GameDataManager.Instance.writeData();
        GameDataManager.gameParam = null;
        var host = Start("Main");
        host.Run("wait 1");
        host.Run("click Page_Battle/Button_game");
        host.Run("click LevelSelectPanel/Scroll View/Viewport/Content/scene1/levels/levelIcon(Clone)");
        host.Run("wait 1.5");
        return host;
    }

    /// <summary>A copy of src/Resources in a temp folder (for the editors, which write their data).</summary>
    protected string CopyData()
    {
        string dir = Path.Combine(SaveDir, "data");
        string src = Path.Combine(Application.dataPath, "Resources");
        foreach (var file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, "Resources", Path.GetRelativePath(src, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        return dir;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Application.dataPath = null;
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
