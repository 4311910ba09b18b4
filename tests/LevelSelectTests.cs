/*
 * Checks the level map reached from the main menu's battle button. OpenMap writes a save with a
 * chosen current level and five battle cards, clears the in-memory data so the Main scene reloads
 * it from the save, and then opens the map. The tests read back the stage arrays, which icons are
 * open, the role marker, and the scene change that a level click starts.
 */
using UnityEngine;
using Xunit;

public class LevelSelectTests : TestWorld
{
    static Transform Levels => GameObject.Find("LevelSelectPanel/Scroll View/Viewport/Content/scene1/levels").transform;
    /// <summary>
    /// An icon counts as open when its CanvasGroup blocks raycasts.
    /// </summary>
    static bool Open(int i) => Levels.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts;

    PlayerHost.Host OpenMap(int curLevel, System.Action<GameDataManager._gameData> setup = null)
    {
        GameDataManager.Instance.loadData();
        GameDataManager.gameParam.curLevel = curLevel;
        // Five cards is the number the battle button requires before it lets a run start.
        GameDataManager.gameParam.cardsAtk.AddRange(new[] { "0-1-0-0", "0-2-0-0", "0-3-0-0", "0-4-0-0", "0-5-0-0" });
        setup?.Invoke(GameDataManager.gameParam);
        GameDataManager.Instance.writeData();
        // Setting the data to null makes the scene start load it from the save just written, not
        // reuse the object in memory.
        GameDataManager.gameParam = null;
        var host = Start("Main");
        host.Run("wait 1");
        host.Run("click Page_Battle/Button_game");
        return host;
    }

    [Fact]
    public void FirstLevel_OpensStageOneAndItsClickLoadsTheBattleScene()
    {
        var host = OpenMap(1);
        Assert.Equal(new[] { 1, 2 }, GameDataManager.gameParam.OperationArr[0]);
        Assert.Equal("1", GameDataManager.gameParam.NextTargetArr[0]);
        Assert.Equal(4, GameObject.Find("LevelSelectPanel/Scroll View/Viewport/Content/scene1/lines").transform.childCount);
        Assert.True(Open(0));
        Assert.False(Open(1));

        host.Run("click LevelSelectPanel/Scroll View/Viewport/Content/scene1/levels/levelIcon(Clone)");
        Assert.False(Open(0));
        host.Run("wait 1");
        Assert.Equal("Game", Engine.CurrentSceneName);
        Assert.True(GameDataManager.gameParam.isGame);
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
    }

    [Fact]
    public void LaterLevel_FinishesThePreviousStageAndOpensTheNext()
    {
        OpenMap(3, p =>
        {
            // Stages 0 and 1 are preset to 3 and the rest to 0, and each target chains to the next
            // stage, with the last one left empty.
            for (int i = 0; i < 5; i++) { p.OperationArr[i] = new[] { i < 2 ? 3 : 0, 2 }; p.NextTargetArr[i] = i < 4 ? (i + 1).ToString() : ""; }
        });
        // Stage 1 was preset to 3 and is expected to read 2 once the map is built, with the role
        // marker placed on its icon.
        Assert.Equal(2, GameDataManager.gameParam.OperationArr[1][0]);
        Assert.Equal(GameObject.Find("LevelSelectPanel/Scroll View/Viewport/Content/scene1/role").transform.localPosition, Levels.GetChild(1).localPosition);
    }
}
