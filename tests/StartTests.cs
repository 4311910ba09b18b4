/*
 * Checks the Main scene. Gold saved before launch appears in the top bar, the five pages are in
 * order, and the page view scrolls on its own to the battle page. The Card button then moves it to
 * the card page.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : TestWorld
{
    [Fact]
    public void MainScene_ShowsMainPanelWithSavedGoldAndMovesToBattlePage()
    {
        // The gold is written through the save, and gameParam is cleared so Main must read it back
        // from disk.
        GameDataManager.Instance.loadData();
        GameDataManager.gameParam.curGolden = 321;
        GameDataManager.Instance.writeData();
        GameDataManager.gameParam = null;

        var host = Start("Main");
        var panel = GameObject.Find("MainPanel_New");
        Assert.NotNull(panel);
        Assert.Equal("321", panel.transform.Find("Top/Text_GoldN").GetComponent<Text>().text);
        var content = panel.transform.Find("PageView/Viewport/Content");
        Assert.Equal(new[] { "Page_Mall", "Page_Card", "Page_Battle", "Page_Skill", "Page_HardLevel" },
            new[] { 0, 1, 2, 3, 4 }.Select(i => content.GetChild(i).name));
        Assert.NotNull(Object.FindObjectOfType<ExitController>());

        var view = panel.transform.Find("PageView").GetComponent<MainPageView>();
        var scroll = view.GetComponent<ScrollRect>();
        Engine.Run(0.4f);
        Assert.Equal(0, view.CurPageIndex);
        // The five pages span normalized positions 0 to 1 in steps of 0.25, so page 2 sits at 2/4
        // = 0.5.
        Engine.Run(1.5f);
        Assert.Equal(2, view.CurPageIndex);
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 2);

        host.Run("click MainPanel_New/Bottom/Button_Card");
        Engine.Run(1.5f);
        Assert.Equal(1, view.CurPageIndex);
        // Page 1 of five sits at 1/4 = 0.25.
        Assert.Equal(0.25f, scroll.horizontalNormalizedPosition, 2);
    }
}
