/*
 * Drives the MapEditor scene through host commands. It creates level icons from the icon dropdown,
 * types each icon's index and target, builds the connecting lines, saves to a chosen file and
 * reopens it, and loads a map from StreamingAssets by typing its name. Lines are named
 * fromIndex_toIndex. A saved icon's AllDataStr holds its position in parentheses, followed by
 * _iconType_index_target.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapEditorTests : TestWorld
{
    const string Levels = "Canvas/Scroll View/Viewport/Content/scene1/levels";
    /// <summary>
    /// An icon has its flag when the flag Image shows the editor's second flag sprite.
    /// </summary>
    static bool HasFlag(Transform icon) => icon.Find("flag").GetComponent<Image>().sprite == Object.FindObjectOfType<EditMinniMap>().Flags[1];
    static Transform Lines => GameObject.Find("Canvas/Scroll View/Viewport/Content/scene1/lines").transform;

    [Fact]
    public void MapEditor_BuildsSavesAndReopensAMap()
    {
        string data = CopyData();
        string file = Path.Combine(SaveDir, "stages.json");
        var host = Start("MapEditor", data);
        foreach (var (icon, index, target) in new[] { (0, "0", "1"), (2, "1", "2"), (5, "2", "") })
        {
            host.Run($"select Canvas/Dropdown {icon}");
            host.Run("click Canvas/Button_Create");
            int n = GameObject.Find(Levels).transform.childCount;
            // n is the icon count just after the create, so the #n suffix aims the typing at the
            // icon made in this pass.
            host.Run($"type \"{Levels}/levelIcon(Clone)/texts/bianhao#{n}\" {index}");
            host.Run($"type \"{Levels}/levelIcon(Clone)/texts/mubiao#{n}\" {target}");
        }
        void PressLines()
        {
            host.Run("click Canvas/Button_Lines");
            // Gives the line rebuild two frames before the line names are read.
            host.Run("frames 2");
            Assert.Equal(new[] { "0_1", "1_2" }, Lines.Cast<Transform>().Select(t => t.name));
        }
        PressLines();
        // Pressing again must still leave exactly the two lines, so a rebuild replaces lines
        // instead of adding to them.
        PressLines();

        host.Run("click Canvas/Button_Save");
        // A save with no file chosen writes nothing.
        Assert.False(File.Exists(file));
        host.Run("file " + file);
        host.Run("click Canvas/Button_Save");
        host.Run("frames 1");
        var saved = JsonUtility.FromJson<ReadJson.LevelSelectData>(File.ReadAllText(file));
        // Only the text after ')' is compared, which drops each icon's position.
        Assert.Equal(new[] { "_0_0_1", "_2_1_2", "_5_2_" }, saved.levelBtnLists.Select(l => l.AllDataStr.Substring(l.AllDataStr.IndexOf(')') + 1)));

        // Restarts on the same data folder, so the reopened map comes from the file just saved.
        Engine.Reset();
        host = Start("MapEditor", data);
        host.Run("select Canvas/Dropdown 5");
        host.Run("click Canvas/Button_Open");
        host.Run("wait 0.3");
        var icons = GameObject.Find(Levels).transform.Cast<Transform>().Select(t => t.GetComponent<LevelIcon>()).ToList();
        Assert.Equal(new[] { 0, 1, 2 }, icons.Select(i => i.LevelIndex));
        Assert.Equal(new[] { 0, 2, 5 }, icons.Select(i => i.IconIndex));
        // the flag follows each icon's saved type, not the dropdown
        Assert.Equal(new[] { false, false, true }, icons.Select(i => HasFlag(i.transform)));
        Assert.Equal(new[] { "0_1", "1_2" }, Lines.Cast<Transform>().Select(t => t.name));
        PressLines();
        // Leaves the chosen save file empty at the end.
        host.Run("file ");
    }

    [Fact]
    public void DataRead_LoadsAStreamingAssetsMapByName()
    {
        string data = CopyData();
        Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
        File.WriteAllText(Path.Combine(data, "StreamingAssets", "demo.json"),
            "{\"ScrollViewHeight\":2000,\"levelBtnLists\":[{\"AllDataStr\":\"(1.50, -20.00, 0.00)_2_0_1\"},{\"AllDataStr\":\"(3.00, 40.00, 0.00)_5_1_\"}]}");
        var host = Start("MapEditor", data);
        // Typing a name into dataRead loads StreamingAssets/<name>.json into the editor.
        host.Run("type Canvas/dataRead demo");
        var first = GameObject.Find(Levels).transform.GetChild(0);
        // The position is read back from the parenthesised part of AllDataStr.
        Assert.Equal(new Vector3(1.5f, -20, 0), first.localPosition);
        Assert.Equal("1", first.Find("texts/mubiao").GetComponent<InputField>().text);
        Assert.Equal("0_1", Lines.GetChild(0).name);
        Assert.True(HasFlag(GameObject.Find(Levels).transform.GetChild(1)));
        host.Run("type Canvas/gaodu 2500");
        // Typing into gaodu sets the content's height.
        Assert.Equal(2500, GameObject.Find("Canvas/Scroll View/Viewport/Content").GetComponent<RectTransform>().sizeDelta.y);
    }
}
