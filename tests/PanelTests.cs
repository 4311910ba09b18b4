/*
 * Covers debug panels stacked through UIManager, the Main scene's exit prompt drawn with GUI, the
 * start bell at the beginning of a battle, and DOTween's DOSpiral. The panel test spawns units
 * from the debug panel and counts role entities per side. It also pushes a combat panel over the
 * debug panel to see which one takes input, and closes panels to check that their canvas
 * references are cleared.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class PanelTests : TestWorld
{
    [Fact]
    public void DebugPanels_StackSpawnAndSwitchMode()
    {
        var host = Start("Debug");
        host.Run("wait 1");
        var debug = Object.FindObjectOfType<DebugPanel>();
        // The top panel's canvas group is the interactable one.
        Assert.True(debug.canvasG.interactable);

        host.Run("click Canvas/DebugPanel(Clone)/Button_Player");
        host.Run("click Canvas/DebugPanel(Clone)/Button_Enemy");
        host.Run("wait 1");
        var em = Unity.Entities.World.DefaultGameObjectInjectionWorld.EntityManager;
        var roles = em.CreateEntityQuery(typeof(Tag_Role)).ToEntityArray(Unity.Collections.Allocator.Temp).ToArray().Select(e => em.GetComponentData<RoleData>(e).Por).ToList();
        // Each spawn button is expected to add three units for its side.
        Assert.Equal(3, roles.Count(p => p == POR.Player));
        Assert.Equal(3, roles.Count(p => p == POR.Enemy));

        host.Run("click Canvas/DebugPanel(Clone)/Button_Combat");
        var combat = Object.FindObjectOfType<CombatPanel>();
        Assert.True(combat.canvasG.interactable);
        // The pushed combat panel takes input, and the debug panel under it loses it.
        Assert.False(debug.canvasG.interactable);
        host.Run("click Canvas/DebugPanel(Clone)/Button_Model");
        // Button_Model switches the mode label; a later press switches it back and hides buttonA.
        Assert.Equal("对战", debug.TextModel.text);

        host.Run("click Canvas/CombatPanel(Clone)/Button_Close");
        Assert.Null(combat.canvasG);
        // Closing the combat panel clears its canvasG and gives input back to the debug panel.
        Assert.True(debug.canvasG.interactable);

        // a second push makes the panel anew; after its close the spawn buttons work again
        host.Run("click Canvas/DebugPanel(Clone)/Button_Combat");
        Assert.NotSame(combat, Object.FindObjectOfType<CombatPanel>());
        host.Run("click Canvas/CombatPanel(Clone)/Button_Close");
        Assert.Null(Object.FindObjectOfType<CombatPanel>());
        // Counts the units before spawning, so the check after it measures only this spawn.
        int before = em.CreateEntityQuery(typeof(Tag_Role)).ToEntityArray(Unity.Collections.Allocator.Temp).Length;
        host.Run("click Canvas/DebugPanel(Clone)/Button_Player");
        host.Run("wait 1");
        Assert.Equal(before + 3, em.CreateEntityQuery(typeof(Tag_Role)).ToEntityArray(Unity.Collections.Allocator.Temp).Length);
        host.Run("click Canvas/DebugPanel(Clone)/Button_Model");
        Assert.Equal("自由", debug.TextModel.text);
        Assert.False(debug.buttonA.activeSelf);

        UIManager.Instance.ClearAllPanel();
        // Clearing every panel clears the debug panel's canvasG too.
        Assert.Null(debug.canvasG);
    }

    [Fact]
    public void ExitPrompt_QuitsOnlyOnO()
    {
        var host = Start("Main");
        host.Run("key Escape");
        host.Run("frames 1");
        // Escape draws the prompt with two buttons, O and X.
        Assert.Equal(new[] { "O", "X" }, GUI.DrawnButtons);
        host.Run("press X");
        host.Run("frames 1");
        Assert.Empty(GUI.DrawnButtons);
        // X only closes the prompt.
        Assert.False(Engine.QuitRequested);
        host.Run("key Escape");
        // Pressing O is expected to make Run return false and to request a quit.
        Assert.False(host.Run("press O"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void StartBell_PlaysWhenMusicIsOn()
    {
        StartBattle();
        // Exactly one clip, StartBell, is expected to have played.
        Assert.Equal(new[] { "StartBell" }, AudioSource.Played);
    }

    [Fact]
    public void DOSpiral_StaysOnItsPlaneAndEndsAfterItsDuration()
    {
        var t = new GameObject("S").transform;
        t.localPosition = new Vector3(1, 2, 3);
        // A 2-second spiral around the z axis, with DOTween's depth left at its zero default, so z
        // should not move.
        var tween = t.DOSpiral(2, Vector3.forward, SpiralMode.Expand, 1, 5);
        float maxZ = 0, maxR = 0;
        // Sixty frames stay short of the 2-second duration, as the IsActive check after the loop
        // requires.
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            maxZ = Mathf.Max(maxZ, Mathf.Abs(t.localPosition.z - 3));
            maxR = Mathf.Max(maxR, (t.localPosition - new Vector3(1, 2, 3)).magnitude);
        }
        Assert.Equal(0, maxZ, 4);
        Assert.True(maxR > 0.5f);
        Assert.True(tween.IsActive());
        Engine.Run(1.1f);
        Assert.False(tween.IsActive());
        // The expanding spiral is expected to end about 2 units from where it started.
        Assert.Equal(2, (t.localPosition - new Vector3(1, 2, 3)).magnitude, 1);
    }
}
