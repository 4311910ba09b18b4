/*
 * Plays magic cards through CommandManager during a running battle and checks their effects on
 * role entities, on the player's power and on the enemy castle. Roles picks role entities by side,
 * and Play sends the same PlayCard command that a card play sends. AddMagicCard writes an extra
 * card file into a copied data folder before StartBattle, so a test can define its own effect. The
 * last test drives the range-marker commands directly.
 */
using System.IO;
using System.Linq;
using Unity.Entities;
using UnityEngine;
using Xunit;

public class MagicTests : TestWorld
{
    /// <summary>
    /// Queries every entity tagged Tag_Role, copies the Temp array into a managed array, and keeps
    /// only those whose RoleData.Por matches the side.
    /// </summary>
    static Entity[] Roles(POR por) => Em.CreateEntityQuery(typeof(Tag_Role)).ToEntityArray(Unity.Collections.Allocator.Temp).ToArray()
        .Where(e => Em.GetComponentData<RoleData>(e).Por == por).ToArray();
    static Player Me => PlayerManager.Instance.GetMe();

    static void Play(string cid, Vector3 pos, POR por) =>
        CommandManager.Instance.SendCommand(CommandType_UI.PlayCard, CardManager.Instance.GetCard(cid), pos, por);

    [Fact]
    public void MagicCards_AddEnergyAndHealTheCastersUnitsInRangeForTheirDuration()
    {
        var host = StartBattle(1, "1-1-0-0", "1-2-0-0", "0-4-3-4", "0-4-3-4", "0-4-3-4");
        // Zeroing the power first makes the 5 read after the play exactly what the card added.
        Me.AddPower(-Me.CurPower);
        Play("1-1-0-0", Vector3.zero, POR.Player);
        Assert.Equal(5, Me.CurPower, 3);

        // The start cell's position, raised by one block width on y.
        var start = MapManager.GetPos(MapManager.GetStartIndex()) + new Vector3(0, MapManager.blockW, 0);
        Play("0-4-3-4", start, POR.Player);
        Play("0-4-3-4", MapManager.GetPos(MapManager.GetEndIndex()), POR.Enemy);
        host.Run("wait 1");
        var mine = Roles(POR.Player);
        var theirs = Roles(POR.Enemy);
        // Setting every HP to 10 gives a known base. The heal must bring the caster's units to 70
        // (a gain of 60), while the enemy units stay at 10.
        foreach (var e in mine.Concat(theirs)) { var r = Em.GetComponentData<RoleData>(e); r.HP = 10; Em.SetComponentData(e, r); }
        float atk = Em.GetComponentData<RoleData>(mine[0]).Atk;

        Play("1-2-0-0", Em.GetComponentData<Unity.Transforms.Translation>(mine[0]).Value, POR.Player);
        Assert.All(mine, e => Assert.Equal(70, Em.GetComponentData<RoleData>(e).HP));
        Assert.All(theirs, e => Assert.Equal(10, Em.GetComponentData<RoleData>(e).HP));
        // The same card also raises Atk by 10, and the bonus is expected to be gone once the
        // effect runs out.
        Assert.Equal(atk + 10, Em.GetComponentData<RoleData>(mine[0]).Atk);
        // keep the unit out of the fight while the effect runs out
        foreach (var e in theirs) Em.DestroyEntity(e);
        foreach (var e in mine) { var r = Em.GetComponentData<RoleData>(e); r.MoveSd = 0; Em.SetComponentData(e, r); }
        // 10.5 seconds of game time outlast the effect, so Atk must be back at its value from
        // before the play.
        host.Run("wait 10.5");
        Assert.Equal(atk, Em.GetComponentData<RoleData>(mine[0]).Atk);
    }

    /// <summary>Uses a copy of the data holding one more magic card (test data) with the given effect.</summary>
    void AddMagicCard(string cid, string magicData)
    {
        // Points the game's data path at the copy that CopyData returns; the card file goes into
        // it, named after its CID.
        Application.dataPath = CopyData();
        File.WriteAllText(Path.Combine(Application.dataPath, "Resources/Data/CardData/CardData_" + cid + ".json"),
            "{\"CID\":\"" + cid + "\",\"CType\":\"Magic\",\"Quality\":\"White\",\"Star\":\"x\",\"CName\":\"T\",\"Consume\":0," +
            "\"IconPath\":\"Assets/Resources/Image/Card/Head/Magic1.png\",\"Modles\":[{\"SkillID\":\"9\",\"MagicDatas\":[" + magicData + "]}]}");
    }

    [Fact]
    public void ResendCard_RedealsAFreshHandAfterThePlay()
    {
        AddMagicCard("1-9-0-0", "{\"DataType\":\"ResendCard\",\"applyType\":\"All\"}");
        var host = StartBattle(1, "1-9-0-0", "1-9-0-0", "1-9-0-0", "1-9-0-0", "1-9-0-0");
        // Plays the first card in the hand; the play must be accepted.
        Assert.True(Me.PlayOneCard(0));
        host.Run("wait 0.5");
        var cards = PlayerHost.Host.Find("GamePanel/CardRoot").transform.Cast<Transform>().Where(t => t.name.StartsWith("card_"));
        // After half a second the hand holds four cards named in order, and their objects match
        // Me.HandCards one for one.
        Assert.Equal(new[] { "card_0", "card_1", "card_2", "card_3" }, cards.Select(t => t.name));
        Assert.Equal(cards.Select(t => t.gameObject), Me.HandCards.Select(c => c.CardObj));
    }

    [Fact]
    public void HPLoss_KillsAnEnemyUnitAndIsNotGivenBack()
    {
        // A value of -9999 far exceeds any unit's HP, and the effect is given a one-second
        // duration.
        AddMagicCard("1-8-0-0", "{\"DataType\":\"HP\",\"applyType\":\"Enemy\",\"Duration\":1,\"Range\":3,\"CurVaule\":-9999}");
        var host = StartBattle(1, "1-8-0-0", "0-1-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0");
        Play("0-4-3-4", MapManager.GetPos(MapManager.GetEndIndex()), POR.Enemy);
        host.Run("wait 1");
        var unit = Roles(POR.Enemy).Single();
        Play("1-8-0-0", Em.GetComponentData<Unity.Transforms.Translation>(unit).Value, POR.Player);
        // HP is expected to stop at 0 rather than go negative.
        Assert.Equal(0, Em.GetComponentData<RoleData>(unit).HP);
        host.Run("wait 1.5");
        // Once the duration is over, HP stays at 0: this loss is not handed back the way the
        // heal's Atk bonus is.
        Assert.Equal(0, Em.GetComponentData<RoleData>(unit).HP);
        Assert.Equal(RoleState.Dead, Em.GetComponentData<RoleData>(unit).State);
        host.Run("wait 2.5");
        // The dead unit's entity is expected to be removed within the next 2.5 seconds.
        Assert.False(Em.Exists(unit));
    }

    [Fact]
    public void HPMagic_OnTheEnemyCastle_ShowsOnItsBar()
    {
        AddMagicCard("1-7-0-0", "{\"DataType\":\"HP\",\"applyType\":\"EnemyAll\",\"Range\":100,\"CurVaule\":-300}");
        StartBattle(1, "1-7-0-0", "0-1-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0");
        Play("1-7-0-0", Vector3.zero, POR.Player);
        var castle = Castle(MapBlockType.Enemy_castle1);
        Assert.Equal(castle.MaxHP - 300, castle.HP);
        // The bar's fill must equal HP / MaxHP to four decimals.
        Assert.Equal(castle.HP / castle.MaxHP, PlayerHost.Host.Find("GamePanel/Top/Bar_Image2/bar").GetComponent<UnityEngine.UI.Image>().fillAmount, 4);
    }

    [Fact]
    public void MaskCommands_ShowMoveAndHideTheRangeMarker()
    {
        StartBattle();
        CommandManager.Instance.SendCommand(CommandType_Game.ShowMask_Zone, new Vector3(1, 0, 2), 3f, CardType.Magic, POR.Player);
        var mask = GameObject.Find("MaskZone(Clone)");
        // A radius of 3 becomes a uniform scale of 3.
        Assert.Equal(new Vector3(3, 3, 3), mask.transform.localScale);
        CommandManager.Instance.SendCommand(CommandType_Game.MoveMask_Zone, new Vector3(4, 0, 4));
        Assert.Equal(new Vector3(4, 0, 4), mask.transform.position);
        CommandManager.Instance.SendCommand(CommandType_Game.HideMask_Zone);
        // Hiding destroys the marker, and Destroy is deferred, so a frame must pass before Unity's
        // == treats it as null.
        Engine.Frame();
        Assert.True(mask == null);
    }
}
