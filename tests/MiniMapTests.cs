/*
 * Walks the MiniMap scene's level flow. Each level has a fight button and two branch buttons, and
 * the test checks which of them block raycasts. After each click and its 2.1-second wait, it
 * checks how OperationArr, LevelRandomArr and curLevel change. Levels are worked through in order,
 * and clicks on locked buttons leave the state unchanged.
 */
using UnityEngine;
using Xunit;

public class MiniMapTests : TestWorld
{
    const string Levels = "Canvas/Scroll View/Viewport/Content/scene1/levels/";
    /// <summary>
    /// A button counts as open when its CanvasGroup blocks raycasts.
    /// </summary>
    static bool Open(string path) => GameObject.Find(Levels + path).GetComponent<CanvasGroup>().blocksRaycasts;

    [Fact]
    public void MiniMap_OpensTheFightThenItsBranchesThenTheNextLevel()
    {
        var host = Start("MiniMap");
        // A fresh run starts with every stage at 0 and every random slot at -1.
        Assert.Equal(new[] { 0, 0, 0, 0 }, GameDataManager.gameParam.OperationArr[0]);
        Assert.Equal(new[] { -1, -1, -1 }, GameDataManager.gameParam.LevelRandomArr[2]);
        Assert.True(Open("level0/btn_fight1"));
        Assert.False(Open("level1/btn_fight1"));
        Assert.False(Open("level0/branchs/branch0"));

        // Clicking a locked level's fight button leaves its stage at 0.
        host.Run("click " + Levels + "level1/btn_fight1");
        Assert.Equal(0, GameDataManager.gameParam.OperationArr[1][0]);
        host.Run("click " + Levels + "level0/btn_fight1");
        // The click sets the stage to 1 and locks the button, and the wait then moves it to 2 and
        // opens both branches.
        Assert.Equal(1, GameDataManager.gameParam.OperationArr[0][0]);
        Assert.False(Open("level0/btn_fight1"));
        host.Run("wait 2.1");
        Assert.Equal(2, GameDataManager.gameParam.OperationArr[0][0]);
        Assert.True(Open("level0/branchs/branch0") && Open("level0/branchs/branch1"));
        var rolled = GameDataManager.gameParam.LevelRandomArr[0];
        // The second and third random slots are rolled to positive, distinct values.
        Assert.True(rolled[1] > 0 && rolled[2] > 0 && rolled[1] != rolled[2]);

        host.Run("click " + Levels + "level0/branchs/branch1");
        // Picking branch1 sets the stage to 3 and stores 1 in its third slot, and the other branch
        // closes.
        Assert.Equal(new[] { 3, 0, 1, 0 }, GameDataManager.gameParam.OperationArr[0]);
        Assert.False(Open("level0/branchs/branch0"));
        host.Run("wait 2.1");
        // After the wait the next level becomes current, and the finished level's fight button
        // stays closed.
        Assert.Equal(1, GameDataManager.gameParam.curLevel);
        Assert.True(Open("level1/btn_fight1"));
        Assert.False(Open("level0/btn_fight1"));

        // the last level's branch leaves curLevel on the last level
        foreach (var level in new[] { "level1", "level2" })
        {
            host.Run("click " + Levels + level + "/btn_fight1");
            host.Run("wait 2.1");
            host.Run("click " + Levels + level + "/branchs/branch0");
            host.Run("wait 2.1");
        }
        Assert.Equal(2, GameDataManager.gameParam.curLevel);
        Assert.DoesNotContain(Debug.Lines, l => l.Contains("Exception"));
    }
}
