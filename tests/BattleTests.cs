/*
 * Drives a running battle through the Player host and the entity world, checking map building,
 * dealing, power, combat, targeting, effect timeouts and the win and lose screens. Most tests
 * begin with StartBattle from TestWorld and then move time forward with host commands such as
 * "wait", "frames", "click" and "drag". They assert on entities found with With<T>() and read
 * through Em. Fell is the shared shortcut that ends a battle by zeroing a castle's HP. The systems
 * only react once frames are run, so every test that calls Fell runs a few frames before checking
 * the score panel.
 */
using System.Linq;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The battle's jobs from the level-select click on, as the Player runs them.</summary>
public class BattleTests : TestWorld
{
    /// <summary>
    /// Re-read through PlayerManager on each access, so it follows whichever player the current
    /// battle set up.
    /// </summary>
    static Player Me => PlayerManager.Instance.GetMe();

    /// <summary>A castle's HP drops to 0, as the last hit does.</summary>
    static void Fell(MapBlockType type)
    {
        // First throws if no building carries the requested castle type, so a map without that
        // castle fails here instead of passing silently.
        var castle = With<Tag_Build>().First(e => Em.GetComponentData<RoleData>(e).BBaseType == type);
        // RoleData is a struct copy, so the HP change only reaches the entity once it is written
        // back with SetComponentData.
        var data = Em.GetComponentData<RoleData>(castle);
        data.HP = 0;
        Em.SetComponentData(castle, data);
    }

    [Fact]
    public void Battle_BuildsTheMapDealsHandsAndPlaysACard()
    {
        var host = StartBattle();
        Assert.Equal("Game", Engine.CurrentSceneName);
        Assert.Equal(2, With<Tag_Build>().Length);
        // map0: start, six turn blocks and end; one road sign
        Assert.Equal(8, With<Unity.Physics.PhysicsCollider>().Count(e => Em.GetName(e) == "Ground"));
        Assert.Single(With<Tag_RoadSign1>());
        Assert.Single(With<RoadSignDirData>());
        Assert.Empty(With<MapSpawnerData>());
        Assert.Equal(4000, Castle(MapBlockType.Enemy_castle1).MaxHP);
        Assert.Equal(4, Me.HandCards.Count);
        var enemyPlayer = PlayerManager.Instance.GetPlayer(PlayeType.Enemy);
        // Each card ID may appear in the enemy's hand no more often than it appears in its attack
        // deck.
        Assert.True(enemyPlayer.HandCards.GroupBy(c => c.CID).All(g => g.Count() <= enemyPlayer.AtkCardLib.Count(c => c.CID == g.Key)));
        Assert.Equal("03:00", PlayerHost.Host.Find("GamePanel/Top/Time_Text").GetComponent<Text>().text);
        host.Run("wait 1");
        Assert.Equal("02:59", PlayerHost.Host.Find("GamePanel/Top/Time_Text").GetComponent<Text>().text);

        host.Run("click GamePanel/Bottom/Button_Resend");
        Assert.Equal(4, Me.HandCards.Count);
        // Five seconds let power build back up after the redeal; otherwise First below could find
        // no affordable card and throw.
        host.Run("wait 5");
        float power = Me.CurPower;
        var card = Me.HandCards.First(c => c.Consume <= power);
        // Dragging the card 400 units up from its slot plays it: power drops by its Consume and
        // the hand is refilled to four.
        host.Run($"drag GamePanel/CardRoot/{card.CardObj.name} 0 400");
        Assert.Equal(power - card.Consume, Me.CurPower, 1);
        Assert.Equal(4, Me.HandCards.Count);
        // The played unit shows up as a Tag_Role entity only after a few frames of the ECS
        // systems.
        host.Run("frames 3");
        Assert.Contains(With<Tag_Role>(), e => Em.GetComponentData<RoleData>(e).Por == POR.Player);
    }

    [Fact]
    public void PowerAndDrawRules()
    {
        StartBattle();
        Me.AddPower(100);
        // Power is capped at 10: adding 100 in a fresh battle leaves 10, and subtracting 8 then
        // leaves 2.
        Assert.Equal(10, Me.CurPower);
        Me.AddPower(-8);
        var hand = Me.HandCards.ToList();
        // With 2 power, playing a card that costs more than 2 is refused and returns false.
        Assert.False(Me.PlayOneCard(hand.FindIndex(c => c.Consume > 2)));
        // A redeal costs 3, so at 2 power it is not made: the power stays 2 and the hand is
        // unchanged.
        Me.ResendCard(3);
        Assert.Equal(2, Me.CurPower, 3);
        Assert.Equal(hand, Me.HandCards);
        // One more power makes exactly 3, so the next redeal goes through and spends all of it.
        Me.AddPower(1);
        Me.ResendCard(3);
        Assert.Equal(0, Me.CurPower, 3);
        // a duplicate is dealt only while the deck holds more copies than the hand
        Assert.True(Me.HandCards.GroupBy(c => c.CID).All(g => g.Count() <= Me.AtkCardLib.Count(c => c.CID == g.Key)));

        // the enemy's redeal fills its hand with all of its deck but one card
        var enemy = PlayerManager.Instance.GetPlayer(PlayeType.Enemy);
        enemy.ResendCard();
        Assert.Equal(enemy.AtkCardLib.Count - 1, enemy.HandCards.Count);
        // a deck of three, all in hand, deals one of them again as the fourth card
        var small = new Player(PlayeType.Enemy);
        // A fresh player's deck is loaded with three cards looked up by ID, and four draws are
        // then taken from it.
        small.SetCardToLib(new[] { "0-1-0-0", "0-2-0-0", "0-3-0-0" }.Select(CardManager.Instance.GetCard).ToList());
        for (int i = 0; i < 4; i++)
            small.SendOneCard();
        Assert.Equal(4, small.HandCards.Count);
    }

    [Fact]
    public void PlayedUnits_WalkTheRoadFightAndDamageTheEnemySide()
    {
        // All the card IDs given to StartBattle are the same unit card, so whatever sits in slot 0
        // is that unit.
        var host = StartBattle(1, "0-6-3-4", "0-6-3-4", "0-6-3-4", "0-6-3-4", "0-6-3-4");
        for (int i = 0; i < 6; i++)
        {
            // Topping up 10 power before each play keeps all six plays affordable, and the plays
            // are spaced 3 seconds apart.
            Me.AddPower(10);
            Me.PlayOneCard(0);
            host.Run("wait 3");
        }
        host.Run("wait 30");
        var enemy = Castle(MapBlockType.Enemy_castle1);
        // Either outcome passes: the enemy castle took damage, or the battle has already ended and
        // the score panel is showing.
        Assert.True(enemy.HP < enemy.MaxHP || GameObject.Find("ScorePanel") != null);
        // The failure message lists every logged error line, so a failing run shows what went
        // wrong.
        Assert.True(Debug.Lines.Count(l => l.StartsWith("Error")) == 0, string.Join("\n", Debug.Lines.Where(l => l.StartsWith("Error"))));
    }

    [Fact]
    public void FallenCastle_EndsTheBattleAndRestartWalksBackToTheMap()
    {
        var host = StartBattle();
        Fell(MapBlockType.Enemy_castle1);
        host.Run("frames 3");
        // Winning the first level moves curLevel to 2 and counts one pass.
        Assert.True(PlayerHost.Host.Find("ScorePanel/Panel_Win").activeSelf);
        Assert.Equal(2, GameDataManager.gameParam.curLevel);
        Assert.Equal(1, GameDataManager.gameParam.countPass);
        host.Run("click ScorePanel/Panel_Win/Button_3");
        Assert.Equal(200, GameDataManager.gameParam.curGolden);
        // shown again, the page offers its rewards again
        TinyTeam.UI.TTUIPage.ShowPage<ScorePanel>(true);
        // Button_3 pays 200 gold each time the page is shown, hence 200 and then 400.
        host.Run("click ScorePanel/Panel_Win/Button_3");
        Assert.Equal(400, GameDataManager.gameParam.curGolden);
        host.Run("click ScorePanel/Button_ReStart");
        Assert.NotNull(GameObject.Find("LevelSelectPanel"));
        Assert.Null(GameObject.Find("ScorePanel"));

        // the next stage's battle builds cleanly after the teardown
        host.Run("click LevelSelectPanel/Scroll View/Viewport/Content/scene1/levels/levelIcon(Clone)#2");
        // After 1.5 seconds there must be exactly one game-state and one waypoint entity, so the
        // old battle's entities were not left beside the new ones.
        host.Run("wait 1.5");
        Assert.Equal(2, With<Tag_Build>().Length);
        Assert.Single(With<GameStateData>());
        Assert.Single(With<WaypointPrefData>());
        Assert.Equal(4000, Castle(MapBlockType.Enemy_castle1).HP);
        Assert.Null(GameObject.Find("ScorePanel"));
    }

    [Fact]
    public void FallenPlayerCastle_LosesAndClearsTheRun()
    {
        var host = StartBattle();
        Fell(MapBlockType.Player_castle1);
        host.Run("frames 3");
        Assert.True(PlayerHost.Host.Find("ScorePanel/Panel_Lose").activeSelf);
        Assert.Equal(1, GameDataManager.gameParam.countLost);
        host.Run("click ScorePanel/Button_ReStart");
        host.Run("wait 1");
        Assert.Equal("Main", Engine.CurrentSceneName);
        Assert.Empty(GameDataManager.gameParam.cardsGame);
        // Tag_Inited entities may remain, but none of them may still be a building from the lost
        // battle.
        Assert.DoesNotContain(With<Tag_Inited>(), e => Em.HasComponent<Tag_Build>(e));
    }

    [Fact]
    public void StarUp_RaisesOneQualifyingCardElseGivesGold()
    {
        var host = StartBattle(1, "0-1-0-0", "0-2-1-1", "0-3-3-4", "0-4-2-3", "0-5-0-1");
        // Level 5 and a four-card run deck are set before the win; the win then puts curLevel back
        // to 1.
        GameDataManager.gameParam.curLevel = 5;
        GameDataManager.gameParam.cardsGame = new System.Collections.Generic.List<string> { "0-3-3-4", "0-4-2-3", "0-5-0-1", "0-1-0-0" };
        Fell(MapBlockType.Enemy_castle1);
        host.Run("frames 3");
        Assert.Equal(1, GameDataManager.gameParam.curLevel);
        // In the run deck, 0-3-3-4, 0-4-2-3 and 0-5-0-1 each have a star one above their quality,
        // while 0-1-0-0 (quality 0, star 0) does not. That card is the one raised, to 0-1-0-1, and
        // no gold is paid.
        host.Run("click ScorePanel/Panel_Win/Button_1");
        Assert.Contains("0-1-0-1", GameDataManager.gameParam.cardsGame);
        Assert.DoesNotContain("0-1-0-0", GameDataManager.gameParam.cardsGame);
        Assert.Equal(0, GameDataManager.gameParam.curGolden);
    }

    [Fact]
    public void BulletHits_DealTheAttackLessDefenceAndDoubleOnACrit()
    {
        var host = StartBattle();
        var castle = With<Tag_Build>().First(e => Em.GetComponentData<RoleData>(e).BBaseType == MapBlockType.Enemy_castle1);
        var data = Em.GetComponentData<RoleData>(castle);
        // Defence 5 on the enemy castle lets the damage formula be checked with round numbers.
        data.Def = 5;
        Em.SetComponentData(castle, data);
        // Each hit builds a bullet entity by hand, aimed at the castle with attack 30. It then
        // waits 0.2 seconds, longer than the 0.1-second flight, after which the bullet must have
        // been removed.
        void Hit(float crt)
        {
            var bullet = Em.CreateEntity();
            Em.AddComponentData(bullet, new BulletData { AType = AtkType.Far_Single, BType = BulletMoveType.line, Target = castle, Atk = 30, Crt = crt, Por = POR.Player, MaxTime = 0.1f, Targetime = 0.1f });
            Em.AddComponentData(bullet, new Translation());
            Em.AddComponentData(bullet, new Rotation { Value = Unity.Mathematics.quaternion.identity });
            host.Run("wait 0.2");
            Assert.False(Em.Exists(bullet));
        }
        Hit(0);
        // Without a crit the damage is attack less defence: 30 - 5 = 25.
        Assert.Equal(4000 - 25, Castle(MapBlockType.Enemy_castle1).HP);
        Hit(1);
        // With Crt 1 the attack doubles before defence is taken off: 2 * 30 - 5 = 55, leaving 4000
        // - 80 = 3920.
        Assert.Equal(4000 - 25 - 55, Castle(MapBlockType.Enemy_castle1).HP);
        // 3920 / 4000 = 0.98 is the fill the top HP bar must show.
        float frac = Castle(MapBlockType.Enemy_castle1).HP / 4000;
        Assert.Equal(frac, PlayerHost.Host.Find("GamePanel/Top/Bar_Image2/bar").GetComponent<Image>().fillAmount, 3);
        // the castle's HP bar (twice the castle's width) shrinks to the same fraction
        var bar = With<HpData>().First(e => Em.GetComponentData<HpData>(e).parentEntity == castle);
        // The bar entity's x scale is 6 times the fraction, 5.88 here.
        Assert.Equal(6 * frac, Em.GetComponentData<NonUniformScale>(bar).Value.x, 2);
    }

    [Fact]
    public void StarUp_GivesGoldWhenNoCardCanRise()
    {
        // Each card's star already equals its quality plus one (0-1-0-1 is quality 0 star 1,
        // 0-4-3-4 is quality 3 star 4). Button_1 therefore raises none, pays 200 gold and leaves
        // the run deck in its order.
        var host = StartBattle(1, "0-1-0-1", "0-2-1-2", "0-3-2-3", "0-4-3-4", "0-5-0-1");
        Fell(MapBlockType.Enemy_castle1);
        host.Run("frames 3");
        host.Run("click ScorePanel/Panel_Win/Button_1");
        Assert.Equal(200, GameDataManager.gameParam.curGolden);
        Assert.Equal(new[] { "0-1-0-1", "0-2-1-2", "0-3-2-3", "0-4-3-4", "0-5-0-1" }, GameDataManager.gameParam.cardsGame);
    }

    [Fact]
    public void StillEffect_IsHiddenAfterItsFullTimeoutEachTimeItIsShown()
    {
        var go = new GameObject("Fx");
        // The component is set up on an inactive object and then shown, so the timing below is
        // measured from the moment it becomes active.
        go.SetActive(false);
        var particles = go.AddComponent<ParticleSystem>();
        particles.loop = true;
        particles.Play();
        var fx = go.AddComponent<AutoDestructParticleSystem>();
        fx.OnlyDeactivate = fx.KillWhenNotMove = true;
        fx.KillTimeOut = 0.5f;
        go.SetActive(true);
        // 0.6 seconds passes the 0.5-second timeout, and the still effect is deactivated rather
        // than destroyed, so it can be shown again.
        Engine.Run(0.6f);
        Assert.False(go.activeSelf);
        go.SetActive(true);
        // Once shown again, 0.2 seconds is not enough, but 0.2 + 0.4 = 0.6 passes a fresh
        // 0.5-second timeout, so the timer restarts on each showing.
        Engine.Run(0.2f);
        Assert.True(go.activeSelf);
        Engine.Run(0.4f);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void Units_TargetTheNearestEnemyInSight()
    {
        var host = StartBattle();
        // Units are placed one block height above the start block's position.
        var start = MapManager.GetPos(MapManager.GetStartIndex()) + new Vector3(0, MapManager.blockW, 0);
        var card = CardManager.Instance.GetCard("0-1-0-0");
        CommandManager.Instance.SendCommand(CommandType_UI.PlayCard, card, start, POR.Player);
        // The two enemy units stand 2.5 and 4.5 along z from the player unit, so the nearer one is
        // at 2.5.
        CommandManager.Instance.SendCommand(CommandType_UI.PlayCard, card, start + new Vector3(0, 0, 2.5f), POR.Enemy);
        CommandManager.Instance.SendCommand(CommandType_UI.PlayCard, card, start + new Vector3(0, 0, 4.5f), POR.Enemy);
        host.Run("frames 6");
        var roles = With<Tag_Role>();
        var enemies = roles.Where(e => Em.GetComponentData<RoleData>(e).Por == POR.Enemy).ToList();
        foreach (var unit in roles.Where(e => Em.GetComponentData<RoleData>(e).Por == POR.Player))
        {
            var at = Em.GetComponentData<Translation>(unit).Value;
            var nearest = enemies.OrderBy(e => Unity.Mathematics.math.distance(at, Em.GetComponentData<Translation>(e).Value)).First();
            // Each player unit's RangeJudgeData target must match the nearest enemy, computed here
            // independently by distance.
            Assert.Equal(nearest, Em.GetComponentData<RangeJudgeData>(unit).TargetEntity);
        }
    }
}
