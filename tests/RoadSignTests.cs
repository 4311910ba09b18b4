/*
 * Tests the first road sign in battle. Tapping it switches its direction string and the singleton
 * direction, and rotates it. While it cools down, waiting does not turn it again. Player units
 * follow the chosen fork, the map's sign entry sets the starting direction, and enemy units placed
 * at the end walk back to one of two forks. The static helpers re-query the entity manager on each
 * read, so they always see the current battle.
 */
using System.Linq;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using Xunit;

public class RoadSignTests : TestWorld
{
    /// <summary>
    /// Single() makes any test fail unless exactly one entity carries Tag_Road_Sign1.
    /// </summary>
    static Entity Sign => Em.CreateEntityQuery(typeof(Tag_RoadSign1)).ToEntityArray(Unity.Collections.Allocator.Temp).ToArray().Single();
    static string Dir => Em.GetComponentData<Component_InitRoadSign1>(Sign).dirStr.ToString();
    /// <summary>
    /// GetSingleton requires exactly one RoadSignDirData entity in the world.
    /// </summary>
    static DirState SignDir => Em.CreateEntityQuery(typeof(RoadSignDirData)).GetSingleton<RoadSignDirData>().roadSign1Dir;

    [Fact]
    public void TappedSign_TurnsToTheNextAllowedDirectionAndUnitsTakeThatFork()
    {
        // Level 1 with a deck of five copies of card "0-1-0-0", so PlayOneCard(0) below always
        // plays that card.
        var host = StartBattle(1, "0-1-0-0", "0-1-0-0", "0-1-0-0", "0-1-0-0", "0-1-0-0");
        host.Run("wait 0.5");
        Assert.Equal("2010", Dir);
        Assert.Equal(DirState.Right, SignDir);

        // The tap is given in screen coordinates, so the sign's world position is projected
        // through the main camera.
        var screen = Camera.main.WorldToScreenPoint(Em.GetComponentData<Translation>(Sign).Value);
        host.Run($"tap {screen.x} {screen.y}");
        host.Run("wait 0.5");
        Assert.Equal("1020", Dir);
        Assert.Equal(DirState.Left, SignDir);
        // The Left state goes with a 180 degree turn around Y.
        Assert.Equal(Quaternion.Euler(0, 180, 0), (Quaternion)Em.GetComponentData<Rotation>(Sign).Value);
        // cooling down: the sign turns once a tap
        host.Run("wait 1");
        Assert.Equal("1020", Dir);
        // a tap outside the map hits nothing
        Assert.Equal(Vector3.zero, MapManager.Instance.GetPosByScreenXY(new Vector2(5, 5)));

        var me = PlayerManager.Instance.GetMe();
        me.AddPower(10);
        me.PlayOneCard(0);
        bool tookLeft = false;
        // Polls for at most 40 half-second waits (20 seconds) until any player unit reports
        // fork03.
        for (int i = 0; i < 40 && !tookLeft; i++)
        {
            host.Run("wait 0.5");
            tookLeft = Em.CreateEntityQuery(typeof(Tag_Role)).ToEntityArray(Unity.Collections.Allocator.Temp).ToArray()
                .Select(e => Em.GetComponentData<RoleData>(e)).Any(r => r.Por == POR.Player && r.RoadIndex == RoadIndex.fork03);
        }
        Assert.True(tookLeft);

        // A second tap at the same spot switches the string back to "2010".
        host.Run($"tap {screen.x} {screen.y}");
        host.Run("wait 0.5");
        Assert.Equal("2010", Dir);
    }

    [Fact]
    public void SignDirection_IsThePositionOfThe2InItsString()
    {
        string data = CopyData();
        string map = System.IO.Path.Combine(data, "Resources/Data/MapData/jsons/map0Json.json");
        // Rewrites the sign's entry in a copied map file. If the searched text is absent, Replace
        // leaves the file unchanged.
        System.IO.File.WriteAllText(map, System.IO.File.ReadAllText(map).Replace("43,0,34,0,1,2010", "43,0,34,0,1,1020"));
        // Points the battle at the copied data, so it loads the edited map.
        Application.dataPath = data;
        var host = StartBattle();
        host.Run("wait 0.5");
        Assert.Equal(DirState.Left, SignDir);
    }

    [Fact]
    public void EnemyUnits_WalkBackFromTheEndAndTakeARandomOpenFork()
    {
        var host = StartBattle();
        // Places an enemy unit one block above the map's end position.
        CommandManager.Instance.SendCommand(CommandType_UI.PlayCard, CardManager.Instance.GetCard("0-1-0-0"),
            MapManager.GetPos(MapManager.GetEndIndex()) + new Vector3(0, MapManager.blockW, 0), POR.Enemy);
        host.Run("frames 3");
        var enemy = Em.CreateEntityQuery(typeof(Tag_Role)).ToEntityArray(Unity.Collections.Allocator.Temp).ToArray().First();
        Assert.Equal(RoadIndex.road02, Em.GetComponentData<RoleData>(enemy).RoadIndex);
        int road = RoadIndex.road02;
        // Stops when the unit leaves road02, when it no longer exists, or after 40 waits. A
        // destroyed unit leaves road at road02 and fails the assertion.
        for (int i = 0; i < 40 && road == RoadIndex.road02 && Em.Exists(enemy); i++)
        {
            host.Run("wait 0.5");
            if (Em.Exists(enemy)) road = Em.GetComponentData<RoleData>(enemy).RoadIndex;
        }
        Assert.Contains(road, new[] { RoadIndex.fork01, RoadIndex.fork03 });
    }
}
