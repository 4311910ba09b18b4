using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's jobs through the real pages, as the Player builds them.</summary>
public class MenuTests : TestWorld
{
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
        return key == "lib" ? saved.cardsLib : key == "atk" ? saved.cardsAtk : saved.cardsGame;
    }

    static string TextAt(string path) => PlayerHost.Host.Find(path).GetComponent<Text>().text;

    void DeployFirst(PlayerHost.Host host, string cid)
    {
        host.Run("click " + Lib + cid + "/Button_Op");
        host.Run("click " + Lib + cid + "/Button_1");
        host.Run("wait 0.5");
    }

    [Fact]
    public void DeckBuilding_FiltersDeploysReturnsAndShowsTheBigCard()
    {
        var host = OpenCards();
        Assert.Equal(10, GameDataManager.gameParam.cardsLib.Count);
        Assert.Equal("我的牌库（8/10）", TextAt("Page_Card/Text_CardNum"));
        host.Run("toggle Page_Card/TogglePanel/Toggle_Magic on");
        Assert.Equal("我的牌库（2/10）", TextAt("Page_Card/Text_CardNum"));
        Assert.Equal("1-1-0-0", PlayerHost.Host.Find("Page_Card/Scroll View/Viewport/Content").transform.GetChild(0).GetChild(0).name);
        host.Run("toggle Page_Card/TogglePanel/Toggle_Role on");

        DeployFirst(host, "0-3-0-0");
        Assert.Equal(new[] { "0-3-0-0" }, GameDataManager.gameParam.cardsAtk);
        Assert.Equal(new[] { "0-3-0-0" }, Saved("atk"));
        Assert.Equal(new[] { "0-1-0-0", "0-1-0-0", "0-2-0-0", "0-2-0-0", "0-4-0-0", "0-5-0-0", "0-6-0-0", "1-1-0-0", "1-2-0-0" }, Saved("lib").OrderBy(c => c));
        Assert.Equal("0-3-0-0", PlayerHost.Host.Find("Page_Card/Panel_AtkCards").transform.GetChild(0).GetChild(0).name);

        host.Run("click Page_Card/Panel_AtkCards/Grid_Atk/0-3-0-0/Button_Op");
        Assert.Empty(Saved("atk"));
        Assert.Equal("0-3-0-0", Saved("lib")[0]);

        host.Run("click " + Lib + "0-4-0-0/Button_Op");
        host.Run("click " + Lib + "0-4-0-0/Button_2");
        var big = PlayerHost.Host.Find("Page_Card/cardBig");
        Assert.Equal("奶牛", big.transform.Find("Name_Text").GetComponent<Text>().text);
        Assert.Equal(1, big.transform.Find("ContentStar").childCount);
        host.Run("click Page_Card/cardBig/Button");
        Assert.True(big == null);

        host.Run("toggle Page_Card/TogglePanel/Toggle_Magic on");
        DeployFirst(host, "1-1-0-0");
        Assert.Equal(new[] { "0-1-0-0", "0-1-0-0", "0-2-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0", "0-5-0-0", "0-6-0-0", "1-2-0-0" }, Saved("lib").OrderBy(c => c));
    }

    [Fact]
    public void FullDeck_SwapsByDragOntoABattleCard()
    {
        GameDataManager.Instance.loadData();
        GameDataManager.gameParam.cardsAtk.AddRange(new[] { "0-1-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0", "0-5-0-0", "0-6-0-0", "0-1-1-0", "0-2-1-0" });
        GameDataManager.gameParam.cardsLib.AddRange(new[] { "0-6-1-0" });
        GameDataManager.Instance.writeData();
        var host = OpenCards();
        host.Run("click " + Lib + "0-6-1-0/Button_Op");
        host.Run("click " + Lib + "0-6-1-0/Button_1");
        host.Run("drag Page_Card/0-6-1-0 0 -300 \"Page_Card/Panel_AtkCards/Grid_Atk/0-3-0-0/Button_Op\"");
        Assert.Equal("0-6-1-0", GameDataManager.gameParam.cardsAtk[2]);
        Assert.Equal(new[] { "0-3-0-0" }, Saved("lib"));
    }

    [Fact]
    public void Merging_PutsThePairFirstAndComposesTheNextQuality()
    {
        GameDataManager.Instance.loadData();
        GameDataManager.gameParam.cardsLib.AddRange(new[] { "0-5-0-0", "0-2-3-0", "0-1-0-0", "0-2-3-0", "0-1-0-0" });
        GameDataManager.Instance.writeData();
        var host = OpenCards();
        host.Run("click Page_Card/Button_CardCompose");
        Assert.Equal(new[] { "0-2-3-0", "0-2-3-0", "0-1-0-0", "0-1-0-0", "0-5-0-0" }, GameDataManager.gameParam.cardsLib);

        host.Run("click " + Lib + "0-2-3-0/Button_Op");
        Assert.Equal("已经是最高品质", TextAt("Error_Show/Text"));
        host.Run("click Error_Show/Button1");

        host.Run("click " + Lib + "0-1-0-0/Button_Op");
        host.Run("wait 0.5");
        Assert.Equal("0-1-1-0", PlayerHost.Host.Find("Page_Card/Panel_Compose/ComposeGrid_3").transform.GetChild(0).name);
        host.Run("click Page_Card/Panel_Compose/Button1");
        Assert.Equal("小鸡", TextAt("Page_Card/Panel_ShowComposeCard/CardBig2/Name_Text"));
        host.Run("click Page_Card/Panel_ShowComposeCard/Button2");
        host.Run("click Page_Card/Panel_Compose/Button2");
        Assert.Equal(new[] { "0-1-1-0", "0-2-3-0", "0-2-3-0", "0-5-0-0" }, Saved("lib"));
        Assert.Equal(1, PlayerHost.Host.Find("Page_Card/cardBig/ContentStar").transform.childCount);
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
        Assert.Equal("出战卡牌少于5张", TextAt("Error_Show/Text"));
        Assert.Empty(GameDataManager.gameParam.cardsGame);

        GameDataManager.gameParam.cardsAtk.Add("0-5-0-0");
        host.Run("click Page_Battle/Button_game");
        Assert.Equal(GameDataManager.gameParam.cardsAtk, Saved("game"));
        Assert.NotSame(GameDataManager.gameParam.cardsAtk, GameDataManager.gameParam.cardsGame);
        Assert.False(GameObject.Find("MainPanel_New"));
        Assert.NotNull(GameObject.Find("LevelSelectPanel/Scroll View/Viewport/Content/scene1/levels"));

        // a restart keeps the run and the button offers to continue it
        Engine.Reset();
        TinyTeam.UI.TTUIRoot.Clear();
        GameDataManager.gameParam = null;
        Start("Main").Run("wait 1");
        Assert.Equal("继续游戏", TextAt("Page_Battle/Button_game/Text"));
        Assert.Equal(5, GameDataManager.gameParam.cardsGame.Count);
    }
}

public class SaveTests : TestWorld
{
    static void StartMain(bool clear)
    {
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
        Assert.Equal(1, GameDataManager.gameParam.dayNum);
        GameDataManager.gameParam.cardsAtk.Add("0-1-0-0");
        GameDataManager.gameParam.dayNum = 7;
        GameDataManager.gameParam.playTime = 9;
        GameDataManager.gameParam.curGiftTime = System.DateTime.Now.AddHours(-25).ToString();
        GameDataManager.Instance.writeData();

        Engine.Reset();
        GameDataManager.gameParam = null;
        StartMain(false);
        Assert.Equal(new[] { "0-1-0-0" }, GameDataManager.gameParam.cardsAtk);
        Assert.Equal(1, GameDataManager.gameParam.dayNum);
        Assert.Equal(0, GameDataManager.gameParam.playTime);

        Engine.Reset();
        GameDataManager.gameParam = null;
        StartMain(true);
        Assert.Empty(GameDataManager.gameParam.cardsAtk);
    }
}
