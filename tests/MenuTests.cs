/*
 * Runs the Main scene's card page and battle button through the host and compares the in-memory
 * GameDataManager.gameParam with what ES3 holds. OpenCards starts Main and opens the card page,
 * Saved reads the save back to tell the stored lists from the live ones, and DeployFirst picks a
 * library card and sends it to a battle slot, waiting out its flight. SaveTests starts a bare
 * MainManager instead, to check what a restart keeps, resets or clears.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's jobs through the real pages, as the Player builds them.</summary>
public class MenuTests : TestWorld
{
    /// <summary>
    /// Path prefix for library entries; each entry is named by its card ID.
    /// </summary>
    const string Lib = "Page_Card/Scroll View/Viewport/Content/Card_Grid/";

    PlayerHost.Host OpenCards()
    {
        var host = Start("Main");
        host.Run("wait 1");
        host.Run("click MainPanel_New/Bottom/Button_Card");
        return host;
    }

    static List<string> Saved(string key)
    {
        var saved = ES3.Load<GameDataManager._gameData>(GameDataManager._gameData.name);
        // "lib" and "atk" pick those lists, and any other key reads cardsGame.
        return key == "lib" ? saved.cardsLib : key == "atk" ? saved.cardsAtk : saved.cardsGame;
    }

    static string TextAt(string path) => PlayerHost.Host.Find(path).GetComponent<Text>().text;

    void DeployFirst(PlayerHost.Host host, string cid)
    {
        // Button_Op opens a card's options, Button_1 sends it to the battle slots, and the
        // half-second wait lets its flight finish.
        host.Run("click " + Lib + cid + "/Button_Op");
        host.Run("click " + Lib + cid + "/Button_1");
        host.Run("wait 0.5");
    }

    [Fact]
    public void DeckBuilding_FiltersDeploysReturnsAndShowsTheBigCard()
    {
        var host = OpenCards();
        Assert.Equal(10, GameDataManager.gameParam.cardsLib.Count);
        // The counts in the label match the library: eight cards whose IDs start with 0 and two
        // that start with 1. The Magic toggle changes the label to 2 of 10.
        Assert.Equal("我的牌库（8/10）", TextAt("Page_Card/Text_CardNum"));
        host.Run("toggle Page_Card/TogglePanel/Toggle_Magic on");
        Assert.Equal("我的牌库（2/10）", TextAt("Page_Card/Text_CardNum"));
        Assert.Equal("1-1-0-0", PlayerHost.Host.Find("Page_Card/Scroll View/Viewport/Content").transform.GetChild(0).GetChild(0).name);
        host.Run("toggle Page_Card/TogglePanel/Toggle_Role on");

        DeployFirst(host, "0-3-0-0");
        Assert.Equal(new[] { "0-3-0-0" }, GameDataManager.gameParam.cardsAtk);
        Assert.Equal(new[] { "0-3-0-0" }, Saved("atk"));
        // The deployed card has left the saved library, and the other nine remain.
        Assert.Equal(new[] { "0-1-0-0", "0-1-0-0", "0-2-0-0", "0-2-0-0", "0-4-0-0", "0-5-0-0", "0-6-0-0", "1-1-0-0", "1-2-0-0" }, Saved("lib").OrderBy(c => c));
        Assert.Equal("0-3-0-0", PlayerHost.Host.Find("Page_Card/Panel_AtkCards").transform.GetChild(0).GetChild(0).name);

        host.Run("click Page_Card/Panel_AtkCards/Grid_Atk/0-3-0-0/Button_Op");
        Assert.Empty(Saved("atk"));
        // A card taken back off a battle slot returns to the front of the library.
        Assert.Equal("0-3-0-0", Saved("lib")[0]);

        host.Run("click " + Lib + "0-4-0-0/Button_Op");
        // Button_2 opens the big card view, which shows the card's name and one star.
        host.Run("click " + Lib + "0-4-0-0/Button_2");
        var big = PlayerHost.Host.Find("Page_Card/cardBig");
        Assert.Equal("奶牛", big.transform.Find("Name_Text").GetComponent<Text>().text);
        Assert.Equal(1, big.transform.Find("ContentStar").childCount);
        host.Run("click Page_Card/cardBig/Button");
        // The close button destroys the big card, so Unity's == treats it as null.
        Assert.True(big == null);

        host.Run("toggle Page_Card/TogglePanel/Toggle_Magic on");
        DeployFirst(host, "1-1-0-0");
        Assert.Equal(new[] { "0-1-0-0", "0-1-0-0", "0-2-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0", "0-5-0-0", "0-6-0-0", "1-2-0-0" }, Saved("lib").OrderBy(c => c));

        // two cards deployed within one flight take the next two slots
        host.Run("toggle Page_Card/TogglePanel/Toggle_Role on");
        foreach (var cid in new[] { "0-4-0-0", "0-5-0-0" })
        {
            host.Run("click " + Lib + cid + "/Button_Op");
            host.Run("click " + Lib + cid + "/Button_1");
        }
        host.Run("wait 0.5");
        // Cards sent during the same flight keep their order, after the card already in slot 0.
        Assert.Equal(new[] { "1-1-0-0", "0-4-0-0", "0-5-0-0" }, GameDataManager.gameParam.cardsAtk);
        var slots = PlayerHost.Host.Find("Page_Card/Panel_AtkCards").transform;
        Assert.Equal(new[] { "1-1-0-0", "0-4-0-0", "0-5-0-0" }, new[] { 0, 1, 2 }.Select(i => slots.GetChild(i).GetChild(0).name));
    }

    [Fact]
    public void FullDeck_SwapsByDragOntoABattleCard()
    {
        GameDataManager.Instance.loadData();
        // Eight battle cards fill the deck, so a new pick has to be swapped in by dragging.
        GameDataManager.gameParam.cardsAtk.AddRange(new[] { "0-1-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0", "0-5-0-0", "0-6-0-0", "0-1-1-0", "0-2-1-0" });
        GameDataManager.gameParam.cardsLib.AddRange(new[] { "0-6-1-0" });
        GameDataManager.Instance.writeData();
        var host = OpenCards();
        host.Run("click " + Lib + "0-6-1-0/Button_Op");
        host.Run("click " + Lib + "0-6-1-0/Button_1");
        // dropped over nothing, the card goes back to the library and can be picked again
        host.Run("drag Page_Card/0-6-1-0 0 -300");
        // The card's options button is usable again once it is back in the library.
        Assert.True(PlayerHost.Host.Find(Lib + "0-6-1-0/Button_Op").activeSelf);
        host.Run("click " + Lib + "0-6-1-0/Button_Op");
        host.Run("click " + Lib + "0-6-1-0/Button_1");
        // Dropping onto 0-3-0-0, the third battle card, puts the new card at index 2 and sends
        // 0-3-0-0 to the library.
        host.Run("drag Page_Card/0-6-1-0 0 -300 \"Page_Card/Panel_AtkCards/Grid_Atk/0-3-0-0/Button_Op\"");
        Assert.Equal("0-6-1-0", GameDataManager.gameParam.cardsAtk[2]);
        Assert.Equal(new[] { "0-3-0-0" }, Saved("lib"));
    }

    [Fact]
    public void Merging_PutsThePairFirstAndComposesTheNextQuality()
    {
        GameDataManager.Instance.loadData();
        GameDataManager.gameParam.cardsLib.AddRange(new[] { "0-5-0-0", "0-2-3-0", "0-1-0-0", "1-1-0-0", "0-2-3-0", "0-1-0-0", "1-1-0-0", "0-5-0-0" });
        GameDataManager.Instance.writeData();
        var host = OpenCards();
        // Entering merge mode reorders the library.
        host.Run("click Page_Card/Button_CardCompose");
        // pairs of the shown type go first; a pair of magic cards stays behind them
        Assert.Equal(new[] { "0-5-0-0", "0-5-0-0", "0-2-3-0", "0-2-3-0", "0-1-0-0", "0-1-0-0", "1-1-0-0", "1-1-0-0" }, GameDataManager.gameParam.cardsLib);

        host.Run("click " + Lib + "0-2-3-0/Button_Op");
        // A pair already at the highest quality is refused with an error text.
        Assert.Equal("已经是最高品质", TextAt("Error_Show/Text"));
        host.Run("click Error_Show/Button1");

        // Picking a 0-1-0-0 pair is expected to compose 0-1-1-0, one step up in the third ID
        // field.
        host.Run("click " + Lib + "0-1-0-0/Button_Op");
        // a second pick while the first pair still flies to the slots is refused
        host.Run("click " + Lib + "0-5-0-0/Button_Op");
        Assert.Equal("请先卸载卡牌", TextAt("Error_Show/Text"));
        host.Run("click Error_Show/Button1");
        host.Run("wait 0.5");
        // The composed card appears in the third compose slot once the pair has landed.
        Assert.Equal("0-1-1-0", PlayerHost.Host.Find("Page_Card/Panel_Compose/ComposeGrid_3").transform.GetChild(0).name);
        host.Run("click Page_Card/Panel_Compose/Button1");
        Assert.Equal("小鸡", TextAt("Page_Card/Panel_ShowComposeCard/CardBig2/Name_Text"));
        host.Run("click Page_Card/Panel_ShowComposeCard/Button2");
        host.Run("click Page_Card/Panel_Compose/Button2");
        // In the saved library, the composed card comes first and both cards of the merged pair
        // are gone.
        Assert.Equal(new[] { "0-1-1-0", "0-5-0-0", "0-5-0-0", "0-2-3-0", "0-2-3-0", "1-1-0-0", "1-1-0-0" }, Saved("lib"));
        // The composed card's big view shows two stars.
        Assert.Equal(2, PlayerHost.Host.Find("Page_Card/cardBig/ContentStar").transform.childCount);

        // a pair picked, then merge mode left and entered again: no merge button is left over
        host.Run("click Page_Card/cardBig/Button");
        host.Run("wait 0.5");
        host.Run("click " + Lib + "0-5-0-0/Button_Op");
        host.Run("wait 0.5");
        host.Run("click Page_Card/Button_CardCompose");
        host.Run("click Page_Card/Button_CardCompose");
        // Leaving and re-entering merge mode must not leave the compose panel's second button
        // behind.
        Assert.Null(GameObject.Find("Page_Card/Panel_Compose/Button2"));
    }

    [Fact]
    public void StartRun_NeedsFiveBattleCardsAndCopiesTheDeck()
    {
        GameDataManager.Instance.loadData();
        GameDataManager.gameParam.cardsAtk.AddRange(new[] { "0-1-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0" });
        GameDataManager.Instance.writeData();
        var host = Start("Main");
        host.Run("wait 1");
        host.Run("click Page_Battle/Button_game");
        // Four battle cards are refused with an error text, and no run deck is copied.
        Assert.Equal("出战卡牌少于5张", TextAt("Error_Show/Text"));
        Assert.Empty(GameDataManager.gameParam.cardsGame);

        GameDataManager.gameParam.cardsAtk.Add("0-5-0-0");
        host.Run("click Page_Battle/Button_game");
        Assert.Equal(GameDataManager.gameParam.cardsAtk, Saved("game"));
        // The run deck equals the battle deck in the save but is a separate list, so later deck
        // edits leave the run unchanged.
        Assert.NotSame(GameDataManager.gameParam.cardsAtk, GameDataManager.gameParam.cardsGame);
        // Unity's implicit bool conversion makes this assert that the main menu panel is gone.
        Assert.False(GameObject.Find("MainPanel_New"));
        Assert.NotNull(GameObject.Find("LevelSelectPanel/Scroll View/Viewport/Content/scene1/levels"));

        // a restart keeps the run and the button offers to continue it
        Engine.Reset();
        // Clearing the UI root and the in-memory data lets the restarted Main scene rebuild both
        // from the save.
        TinyTeam.UI.TTUIRoot.Clear();
        GameDataManager.gameParam = null;
        Start("Main").Run("wait 1");
        // The button now shows its continue label and the run deck still holds five cards.
        Assert.Equal("继续游戏", TextAt("Page_Battle/Button_game/Text"));
        Assert.Equal(5, GameDataManager.gameParam.cardsGame.Count);
    }
}

public class SaveTests : TestWorld
{
    static void StartMain(bool clear)
    {
        // The object starts inactive, so isClearData is set before MainManager's Awake runs on
        // activation, and the frame lets Start run.
        var go = new GameObject("MainManager");
        go.SetActive(false);
        go.AddComponent<MainManager>().isClearData = clear;
        go.SetActive(true);
        Engine.Frame();
    }

    [Fact]
    public void Restart_KeepsTheSaveUnlessClearedAndCountsDays()
    {
        StartMain(false);
        // A fresh save starts on day 1.
        Assert.Equal(1, GameDataManager.gameParam.dayNum);
        GameDataManager.gameParam.cardsAtk.Add("0-1-0-0");
        GameDataManager.gameParam.dayNum = 7;
        GameDataManager.gameParam.playTime = 9;
        // A gift time 25 hours in the past, written as a culture-formatted string.
        GameDataManager.gameParam.curGiftTime = System.DateTime.Now.AddHours(-25).ToString();
        GameDataManager.Instance.writeData();

        Engine.Reset();
        GameDataManager.gameParam = null;
        StartMain(false);
        Assert.Equal(new[] { "0-1-0-0" }, GameDataManager.gameParam.cardsAtk);
        // The saved day 7 and play time 9 are expected to read back as 1 and 0 after this restart,
        // while the deck is kept.
        Assert.Equal(1, GameDataManager.gameParam.dayNum);
        Assert.Equal(0, GameDataManager.gameParam.playTime);

        Engine.Reset();
        GameDataManager.gameParam = null;
        StartMain(true);
        // Starting with isClearData empties the saved deck.
        Assert.Empty(GameDataManager.gameParam.cardsAtk);

        // a gift time saved under one locale is read under another
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The save is written under de-DE and read back under en-US, so the gift time must parse
        // across date formats.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Engine.Reset();
        GameDataManager.gameParam = null;
        StartMain(true);
        GameDataManager.Instance.writeData();
        Engine.Reset();
        GameDataManager.gameParam = null;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
        StartMain(false);
        // Restores the culture the test found, before the asserts can fail.
        System.Globalization.CultureInfo.CurrentCulture = culture;
        // Any exception during the load would show up in the log lines.
        Assert.DoesNotContain(Debug.Lines, l => l.Contains("Exception"));
        Assert.Equal(1, GameDataManager.gameParam.dayNum);
    }
}
