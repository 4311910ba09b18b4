using System;
using System.IO;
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
        GameDataManager.gameParam = null;
        Debug.Output = null;
        Debug.Lines.Clear();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
