/*
 * Checks save data, card ID handling and a dictionary helper without running a battle. The save
 * test cycles loadData, writeData and clearData on the GameDataManager singleton, with gameParam
 * nulled between steps so each load must rebuild it from what was stored. It also swaps the UI
 * culture to see which language code the load records.
 */
using System.Collections.Generic;
using Xunit;

public class DataTests : TestWorld
{
    [Fact]
    public void GameData_IsSavedLoadedAndCleared()
    {
        var data = GameDataManager.Instance;
        var culture = System.Globalization.CultureInfo.CurrentUICulture;
        // The culture is switched before any load and put back after the language check, so the
        // check sees zh-TW and later code sees the original culture.
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("zh-TW");
        data.loadData();
        Assert.Equal(1, GameDataManager.gameParam.curLevel);
        Assert.Empty(GameDataManager.gameParam.cardsLib);

        GameDataManager.gameParam.curGolden = 250;
        GameDataManager.gameParam.cardsLib.Add("0-1-0-0");
        // OperationArr holds arrays, and the reload must restore this one element by element.
        GameDataManager.gameParam.OperationArr[1] = new[] { 2, 5 };
        data.writeData();

        // With gameParam nulled, the values asserted next can only come from what writeData
        // stored.
        GameDataManager.gameParam = null;
        data.loadData();
        Assert.Equal(250, GameDataManager.gameParam.curGolden);
        Assert.Equal(new List<string> { "0-1-0-0" }, GameDataManager.gameParam.cardsLib);
        Assert.Equal(new[] { 2, 5 }, GameDataManager.gameParam.OperationArr[1]);
        // the language comes from the machine's UI culture
        Assert.Equal("HK", GameDataManager.gameParam.language);
        System.Globalization.CultureInfo.CurrentUICulture = culture;

        data.clearData();
        Assert.Null(GameDataManager.gameParam);
        data.loadData();
        // After clearData the saved gold is gone, so loading starts again from 0.
        Assert.Equal(0, GameDataManager.gameParam.curGolden);
        Assert.Equal(1, (int)new GameDataManager._gameData { curLevel = 4 }.GetValue("curLevel"));
    }

    [Fact]
    public void CardIds_AreParsedComposedAndSorted()
    {
        var cards = CardManager.Instance;
        // The four dash-separated parts map to Type, ID, Quality and Star, in that order.
        var info = cards.GetCardIDInfo("1-12-2-3");
        Assert.Equal(new[] { 1, 12, 2, 3 }, new[] { info[CardManager.CardIDType.Type], info[CardManager.CardIDType.ID], info[CardManager.CardIDType.Quality], info[CardManager.CardIDType.Star] });
        Assert.Equal(2, cards.GetCardIDInfo("1-12-2-3", CardManager.CardIDType.Quality));
        Assert.Equal("1-12-2-3", cards.ComposeCardID(info));
        // Three parts are one short of a card ID, so composing yields null.
        Assert.Null(cards.ComposeCardID(new[] { "1", "2", "3" }));

        var list = new List<string> { "0-2-0-0", "1-1-0-0", "0-10-0-0" };
        // The expected order compares IDs as text: 0-10-0-0 comes before 0-2-0-0 because '1' sorts
        // before '2'.
        cards.Sort(list);
        Assert.Equal(new[] { "0-10-0-0", "0-2-0-0", "1-1-0-0" }, list);
        // Passing Magic puts the type-1 card first, and the others keep ascending order.
        cards.Sort(list, CardType.Magic);
        Assert.Equal(new[] { "1-1-0-0", "0-10-0-0", "0-2-0-0" }, list);
        cards.Sort(list, CardType.Role, isDescending: true);
        Assert.Equal(new[] { "1-1-0-0", "0-2-0-0", "0-10-0-0" }, list);
        var byQuality = new List<string> { "0-1-2-0", "0-2-0-0", "0-3-1-0" };
        // isQAID orders by the quality part: 2, 1, 0 when descending and 0, 1, 2 when ascending.
        cards.Sort(byQuality, isDescending: true, isQAID: true);
        Assert.Equal(new[] { "0-1-2-0", "0-3-1-0", "0-2-0-0" }, byQuality);
        cards.Sort(byQuality, isQAID: true);
        Assert.Equal(new[] { "0-2-0-0", "0-3-1-0", "0-1-2-0" }, byQuality);
    }

    [Fact]
    public void MergeDictionary2_KeepsFirstValuesAndAddsMissingKeys()
    {
        var first = new Dictionary<int, string> { [1] = "a" };
        var merged = first.MergeDictionary2(new Dictionary<int, string> { [1] = "b", [2] = "c" });
        // MergeDictionary2 fills the first dictionary in place and returns that same object.
        Assert.Same(first, merged);
        Assert.Equal("a", merged[1]);
        Assert.Equal("c", merged[2]);
        // Called on a null receiver, the result still holds the second dictionary's entries.
        Assert.Equal("x", ((Dictionary<int, string>)null).MergeDictionary2(new Dictionary<int, string> { [5] = "x" })[5]);
        // TryGet gives null for a missing key instead of throwing.
        Assert.Null(first.TryGet(9));
    }
}
