/*
 * Runs an in-editor mini-map layout tool: level icons are spawned from a prefab under the levels
 * node, dragged into place, given a level number and a comma-separated target list, and joined by
 * line objects under the lines node. DataSave packs each icon into one underscore-joined string
 * inside a LevelSelectData and writes it as JSON. ReadData and the WaitLoad path read such files
 * back, rebuild the icons and redraw the lines. Start must run first, because every other method
 * uses the transforms it looks up. Lines are found by their "from_to" level-number names, so icon
 * numbers need to be set before lines are drawn.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Globalization;

[RequireComponent(typeof(Dropdown))]
public class EditMinniMap : MonoBehaviour
{
    /// <summary>
    /// Found by name in Start rather than taken from the Dropdown this component requires; its
    /// selected index picks the icon type for Btn_create.
    /// </summary>
    private UnityEngine.UI.Dropdown drop;

    /// <summary>
    /// Indexed by an icon's IconIndex, both for new icons and for icons loaded from file, so every
    /// saved IconIndex must fall within this array.
    /// </summary>
    [Header("事件的图标")]
    public Sprite[] OperationSprites;

    /// <summary>
    /// Only element 1 of Flags, Pole1 and Pole2 is used, and only for icon type 5.
    /// </summary>
    [Header("旗子")]
    public Sprite[] Flags;

    [Header("杆子1")]
    public Sprite[] Pole1;

    [Header("杆子2")]
    public Sprite[] Pole2;




    /// <summary>
    /// 获取滚动区域
    /// </summary>
    private Transform ScrollView;

    /// <summary>
    /// 当前场景
    /// </summary>
    private Transform CurScene;

    /// <summary>
    /// 内部节点
    /// </summary>
    private Transform Content;


    /// <summary>
    /// 场景滚动总高度
    /// </summary>
    private Transform Gaodu;

    /// <summary>
    /// Input field whose text names a JSON file in StreamingAssets whose icons are added to the
    /// map.
    /// </summary>
    private Transform DataRead;

    /// <summary>
    /// 层级父级
    /// </summary>
    private Transform Levels;

    /// <summary>
    /// 两个层级连线
    /// </summary>
    private Transform Lines;

    /// <summary>
    /// Holds the last icon created by CreateLevelIcon.
    /// </summary>
    private GameObject item;

    /// <summary>
    /// Dropdown index, 0 until the dropdown changes.
    /// </summary>
    private int CurSelectIndex;

    /// <summary>
    /// Set in Start to miniMap.json under StreamingAssets; loading and saving here go through other
    /// paths.
    /// </summary>
    private string jsonPath;

    /// <summary>
    /// Path built from the dataRead input by InputDataRead.
    /// </summary>
    private string dataReadJsonPath;

    /// <summary>
    /// 保存读取的json用的类
    /// </summary>
    LevelSelectData LevelSelectDataMessage;

    /// <summary>
    /// 保存读取的json用的类  的临时变量
    /// </summary>
    LevelSelectData LevelSelectDataMessageTemp;

    /// <summary>
    /// JSON shape of a saved map: the content height plus one entry per icon, in the sibling order
    /// of the levels node at save time.
    /// </summary>
    [Serializable]
    public class LevelSelectData
    {
        /// <summary>
        /// 记录滚动高度
        /// </summary>
        public float ScrollViewHeight;

        /// <summary>
        /// List
        /// </summary>
        public List<LevelBtnList> levelBtnLists;
    }

    /// <summary>
    /// One icon packed as "(x, y, z)_icon_level_targets"; for example "(960, 540, 0)_5_3_4,5" is
    /// icon type 5, level 3, linked to levels 4 and 5.
    /// </summary>
    [Serializable]
    public class LevelBtnList
    {
        /// <summary>
        /// An icon with no targets ends in "_", and Split('_') still yields an empty fourth part,
        /// which the readers need because they read strArr[3].
        /// </summary>
        public string AllDataStr;
    }


    // Start is called before the first frame update
    void Start()
    {
        jsonPath = Application.streamingAssetsPath + "/miniMap.json";
        // Start looks up a fixed hierarchy: the first child of Content is the scene that holds the
        // levels and lines nodes.
        ScrollView = transform.Find("Scroll View");
        Content = ScrollView.Find("Viewport/Content");
        CurScene = Content.GetChild(0);
        Gaodu = transform.Find("gaodu");
        DataRead = transform.Find("dataRead");
        Levels = CurScene.Find("levels");
        Lines = CurScene.Find("lines");

        drop = GameObject.Find("Dropdown").GetComponent<Dropdown>();

        drop.onValueChanged.AddListener(Change);

        // Ending an edit in dataRead loads that file; ending an edit in gaodu resizes the
        // scrollable content.
        DataRead.GetComponent<InputField>().onEndEdit.AddListener(InputDataRead);
        Gaodu.GetComponent<InputField>().onEndEdit.AddListener(ScrollViewChange);
        // A normalized position of 0 is the bottom of the scroll range, so the view opens at the
        // lower end of the map.
        ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
    }

    /// <summary>
    /// 把关卡层级和连线刷新一遍
    /// </summary>
    public void UpdateAllLines()
    {

        // Moves each icon to the sibling position given by its LevelIndex; DataSave writes icons
        // in sibling order.
        for (int i = 0; i < Levels.childCount; i++)
        {
            Levels.GetChild(i).SetSiblingIndex(Levels.GetChild(i).GetComponent<LevelIcon>().LevelIndex);
        }

        // Existing lines are removed so that lines to changed or deleted targets do not remain.
        for (int i = 0; i < Lines.childCount; i++)
        {
            Destroy(Lines.GetChild(i).gameObject);
        }
        // Destroy takes effect only at the end of the frame, so the rebuild is delayed; run at
        // once, Lines.Find would still find the old lines and update them, and they would then
        // vanish instead of being recreated.
        Invoke("startUpdateAllLines", 0.01f);

        
    }

    /// <summary>
    /// For every icon and every number in its comma-separated targetStr, finds the icons whose
    /// LevelIndex equals that number and creates or updates the line named "from_to" by level
    /// numbers. For example an icon numbered 2 with targets "3,4" gets lines "2_3" and "2_4". A
    /// target with no matching icon draws nothing; a non-numeric entry makes int.Parse throw.
    /// </summary>
    private void startUpdateAllLines()
    {
        for (int i = 0; i < Levels.childCount; i++)
        {
            string targetName = Levels.GetChild(i).GetComponent<LevelIcon>().targetStr;
            // An empty targetStr means the icon has no outgoing lines.
            if (targetName != "")
            {
                string[] strArr = targetName.Split(',');
                for (int j = 0; j < strArr.Length; j++)
                {
                    for (int f = 0; f < Levels.childCount; f++)
                    {
                        int index2 = Levels.GetChild(f).GetComponent<LevelIcon>().LevelIndex;
                        string name = Levels.GetChild(i).GetComponent<LevelIcon>().LevelIndex + "_" + Levels.GetChild(f).GetComponent<LevelIcon>().LevelIndex;
                        if (int.Parse(strArr[j]) == index2)
                        {

                            // Two icons sharing a level number map to the same name, so the second
                            // pair updates the first pair's line rather than getting its own.
                            if (Lines.Find(name))
                            {
                                UpdateLine(Levels.GetChild(i), Levels.GetChild(f));
                            }
                            else
                            {
                                CreateLine(Levels.GetChild(i), Levels.GetChild(f));
                            }
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// 给两个层级出一条线
    /// </summary>
    private void CreateLine(Transform oldTarget, Transform newTarget)
    {
        // Spawned under the lines node and named at once, because UpdateLine finds it by that
        // name.
        Transform linePrefb = (GameObject.Instantiate(Resources.Load("Prefabs/Editor/MiniMap/Pref/line") as GameObject, new Vector3(0, 0, 0), Quaternion.identity, CurScene.Find("lines"))).transform;
        linePrefb.name = oldTarget.GetComponent<LevelIcon>().LevelIndex + "_" + newTarget.GetComponent<LevelIcon>().LevelIndex;
        UpdateLine(oldTarget, newTarget);
    }

    /// <summary>
    /// 更新两个层级之间的连线
    /// </summary>
    /// <param name="oldTarget"></param>
    /// <param name="newTarget"></param>
    private void UpdateLine(Transform oldTarget, Transform newTarget)
    {
        // Looks the line up by name, so CreateLine must have named it first.
        string name = oldTarget.GetComponent<LevelIcon>().LevelIndex + "_" + newTarget.GetComponent<LevelIcon>().LevelIndex;
        Transform line = Lines.Find(name);
        // The line starts at oldTarget, points toward newTarget, and is as long as the distance
        // between them and 10 units thick.
        line.position = oldTarget.position;
        // Atan2 of the offset, in degrees; an offset of (100, 100) gives 45 degrees and a distance
        // of about 141.4, which becomes the width.
        float angle = Mathf.Atan2(newTarget.position.y - oldTarget.position.y, newTarget.position.x - oldTarget.position.x) * 180 / Mathf.PI;
        line.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        float distance = Vector3.Distance(newTarget.position, oldTarget.position);
        line.GetComponent<RectTransform>().sizeDelta = new Vector2(distance, 10);


    }

    /// <summary>
    /// 滚动视野高度更改
    /// </summary>
    /// <param name="value"></param>
    private void ScrollViewChange(string value)
    {
        // An empty field falls back to a height of 3000; any other text must be an integer or
        // int.Parse throws.
        if (value == "")
        {
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 3000);
        }
        else
        {
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, int.Parse(value));
        }
        ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;

    }

    /// <summary>
    /// 打开编辑框
    /// </summary>
    /// <param name="value"></param>
    private void InputDataRead(string value)
    {
        // The typed text is a file name without extension, so "map1" becomes
        // StreamingAssets/map1.json.
        dataReadJsonPath = Application.streamingAssetsPath + "/" + value + ".json";
        ReadData(dataReadJsonPath);
    }

    /// <summary>
    /// Adds the file's icons to those already present without clearing them or changing the content
    /// height, then draws lines. A missing file still runs the line rebuild over the current icons.
    /// </summary>
    public void ReadData(string openFilePath = "")
    {
        LevelSelectData levelSelectData = ReadJson(openFilePath);
        if (levelSelectData != null)
        {
            for (int i = 0; i < levelSelectData.levelBtnLists.Count; i++)
            {
                // Splits the packed string into position, icon type, level number and targets, in
                // the format described at LevelBtnList.
                string[] strArr = levelSelectData.levelBtnLists[i].AllDataStr.Split('_');
                // Strips the parentheses so the three coordinates can be split on commas.
                strArr[0] = strArr[0].TrimStart('(');
                strArr[0] = strArr[0].TrimEnd(')');
                string[] arr3 = strArr[0].Split(',');
                // DataSave writes the coordinates in the invariant culture, so a comma decimal
                // separator never conflicts with the comma between coordinates.
                Vector3 pos = new Vector3(float.Parse(arr3[0], CultureInfo.InvariantCulture), float.Parse(arr3[1], CultureInfo.InvariantCulture), float.Parse(arr3[2], CultureInfo.InvariantCulture));
                int iconIndex = int.Parse(strArr[1]);
                int levelIndex = int.Parse(strArr[2]);
                string target = strArr[3];
                // CreateLevelIcon places the icon at screen centre; the saved local position
                // overrides that on the next line.
                Transform a = CreateLevelIcon(iconIndex);
                a.localPosition = pos;
                a.GetComponent<LevelIcon>().IconIndex = iconIndex;
                a.GetComponent<LevelIcon>().LevelIndex = levelIndex;
                a.GetComponent<LevelIcon>().targetStr = target;
                // Writes the values into the icon's input fields so the editor shows them.
                a.GetComponent<LevelIcon>().SetTexts(levelIndex.ToString(), target);
                a.Find("icon").GetComponent<Image>().sprite = OperationSprites[iconIndex];
            }
        }
        startUpdateAllLines();
    }

    /// <summary>
    /// Used by WaitLoad: the 0.1 s wait lets the icons and lines destroyed there leave the
    /// hierarchy before new ones are added and lines are looked up by name. Unlike ReadData, it
    /// also restores the saved content height into the gaodu field and the content size, and sets
    /// the flag and pole sprites for type 5 icons.
    /// </summary>
    private IEnumerator WaitReadData(string openFilePath = "")
    {
        yield return new WaitForSeconds(.1f);
        LevelSelectData levelSelectData = ReadJson(openFilePath);
        if (levelSelectData != null)
        {
            Gaodu.GetComponent<InputField>().text = levelSelectData.ScrollViewHeight.ToString();
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, levelSelectData.ScrollViewHeight);
            ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
            for (int i = 0; i < levelSelectData.levelBtnLists.Count; i++)
            {
                string[] strArr = levelSelectData.levelBtnLists[i].AllDataStr.Split('_');
                strArr[0] = strArr[0].TrimStart('(');
                strArr[0] = strArr[0].TrimEnd(')');
                string[] arr3 = strArr[0].Split(',');
                Vector3 pos = new Vector3(float.Parse(arr3[0], CultureInfo.InvariantCulture), float.Parse(arr3[1], CultureInfo.InvariantCulture), float.Parse(arr3[2], CultureInfo.InvariantCulture));
                int iconIndex = int.Parse(strArr[1]);
                int levelIndex = int.Parse(strArr[2]);
                string target = strArr[3];
                Transform a = CreateLevelIcon(iconIndex);
                a.localPosition = pos;
                a.GetComponent<LevelIcon>().IconIndex = iconIndex;
                a.GetComponent<LevelIcon>().LevelIndex = levelIndex;
                a.GetComponent<LevelIcon>().targetStr = target;
                a.GetComponent<LevelIcon>().SetTexts(levelIndex.ToString(), target);

                a.Find("icon").GetComponent<Image>().sprite = OperationSprites[iconIndex];
                if (iconIndex == 5)
                {
                    a.Find("flag").GetComponent<Image>().sprite = Flags[1];
                    a.Find("pole1").GetComponent<Image>().sprite = Pole1[1];
                    a.Find("pole2").GetComponent<Image>().sprite = Pole2[1];
                    a.Find("flag").GetComponent<Image>().SetNativeSize();
                    a.Find("pole1").GetComponent<Image>().SetNativeSize();
                    a.Find("pole2").GetComponent<Image>().SetNativeSize();
                }

            }
        }
        startUpdateAllLines();
    }
    /// <summary>
    /// 读取json文件
    /// </summary>
    public LevelSelectData ReadJson(string openFilePath = "")
    {
        // A missing file logs an error and returns null; callers then skip the icon loop but still
        // rebuild lines.
        if (!File.Exists(openFilePath))
        {
            Debug.LogError("读取文件不存在");
            return null;
        }

        string strJson = File.ReadAllText(openFilePath);

        LevelSelectDataMessageTemp = null;
        // JsonUtility fills the public fields of LevelSelectData, and the result also stays in
        // LevelSelectDataMessageTemp.
        LevelSelectDataMessageTemp = JsonUtility.FromJson<LevelSelectData>(strJson);
        return LevelSelectDataMessageTemp;
    }


    /// <summary>
    /// Stores the chosen dropdown index for Btn_create.
    /// </summary>
    void Change(int index)
    {
        Debug.Log(index + "=====" + drop.captionText.text);
        CurSelectIndex = index;
    }

    /// <summary>
    /// Adds an icon of the selected type at screen centre; CreateLevelIcon does not set LevelIndex,
    /// so the number comes from the user's edit.
    /// </summary>
    public void Btn_create()
    {
        Debug.Log("====create====");
        CreateLevelIcon(CurSelectIndex);
    }

    /// <summary>
    /// 生成一个层级
    /// </summary>
    /// <param name="iconIndex">the icon type: the dropdown's for a new icon, the saved one for a loaded icon</param>
    private Transform CreateLevelIcon(int iconIndex)
    {
        // Loaded from Resources on each call; the clone is parented under the levels node.
        GameObject iconPerfab = Resources.Load("Prefabs/Editor/MiniMap/Pref/levelIcon") as GameObject;
        item = (GameObject.Instantiate(iconPerfab, new Vector3(0, 0, 0), Quaternion.identity, CurScene.Find("levels")));
        // Places the icon at the screen's pixel centre, for example 960, 540 on a 1920x1080
        // screen.
        item.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        item.transform.Find("icon").GetComponent<Image>().sprite = OperationSprites[iconIndex];
        // Only icon 5 gets sprite 1 of Flags, Pole1 and Pole2, resized to native size.
        if (iconIndex == 5)
        {
            item.transform.Find("flag").GetComponent<Image>().sprite = Flags[1];
            item.transform.Find("pole1").GetComponent<Image>().sprite = Pole1[1];
            item.transform.Find("pole2").GetComponent<Image>().sprite = Pole2[1];
            item.transform.Find("flag").GetComponent<Image>().SetNativeSize();
            item.transform.Find("pole1").GetComponent<Image>().SetNativeSize();
            item.transform.Find("pole2").GetComponent<Image>().SetNativeSize();

        }
        // LevelIndex and targetStr are left as the prefab holds them; the readers set them for
        // loaded icons.
        item.transform.GetComponent<LevelIcon>().IconIndex = iconIndex;
        return item.transform;
    }


    /// <summary>
    /// Builds a new LevelSelectData from the current hierarchy, writes it pretty-printed to
    /// savePath, and returns the same JSON text. Icons are written in sibling order, each packed as
    /// described at LevelBtnList.
    /// </summary>
    public string DataSave(string savePath = "")
    {
        LevelSelectDataMessage = new LevelSelectData();
        LevelSelectDataMessage.levelBtnLists = new List<LevelBtnList>();

        // The content height is saved so WaitReadData can restore the scroll length.
        LevelSelectDataMessage.ScrollViewHeight = Content.GetComponent<RectTransform>().sizeDelta.y;
        int iconIndex = 0;
        int levelIndex = 0;
        string target = "";
        Vector3 pos = Vector3.zero;

        for (int i = 0; i < Levels.childCount; i++)
        {
            iconIndex = Levels.GetChild(i).GetComponent<LevelIcon>().IconIndex;
            levelIndex = Levels.GetChild(i).GetComponent<LevelIcon>().LevelIndex;
            target = Levels.GetChild(i).GetComponent<LevelIcon>().targetStr;
            pos = Levels.GetChild(i).localPosition;

            // The round-trip format with the invariant culture keeps full float precision and "."
            // as the decimal point, giving for example (960.5, 540, 0).
            LevelSelectDataMessage.levelBtnLists.Add(new LevelBtnList() { AllDataStr = pos.ToString("R", CultureInfo.InvariantCulture) + "_" + iconIndex + "_" + levelIndex + "_" + target });

        }
        string json = JsonUtility.ToJson(LevelSelectDataMessage, true);
        File.WriteAllText(savePath, json);
        Debug.Log("+++++++++++保存成功+++++++++");
        return json;
    }


    #region ========保存当前的节点状态用的方法===============

    private void SaveBpState()
    {
    }

    #endregion




    /// <summary>
    /// Shows the native open-file dialog and, if a file is chosen, replaces the current map with it
    /// through WaitLoad.
    /// </summary>
    public void OpenProject()
    {

        OpenFileDlg ofn = new OpenFileDlg();
        ofn.structSize = Marshal.SizeOf(ofn);
        // Filter entries are null-separated pairs of a label and a pattern.
        ofn.filter = "json (*.json)\0 *.json";
        // The dialog writes the chosen path into this 256-character buffer, and maxFile tells it
        // the buffer size; the title buffer works the same way with 64 characters.
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        // The dialog opens in the project's Resources folder, using backslash separators.
        ofn.initialDir = Application.dataPath.Replace("/", "\\") + "\\Resources";
        ofn.title = "打开项目";
        ofn.defExt = "dat";
        //OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR
        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
        if (OpenFileDialog.GetOpenFileName(ofn))
        {
            Debug.Log(ofn.file);
            StartCoroutine(WaitLoad(ofn.file));

        }

    }

    /// <summary>
    /// Same dialog set-up for saving, with json as the default extension; a chosen path is written
    /// by DataSave through WaitSave.
    /// </summary>
    public void SaveProject()
    {

        SaveFileDlg ofn = new SaveFileDlg();
        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "json (*.json)\0 *.json";
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = Application.dataPath;
        ofn.title = "保存项目";
        ofn.defExt = "json";
        //OFN_EXPLORER|OFN_PATHMUSTEXIST|OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR: a new file name is allowed
        ofn.flags = 0x00080000 | 0x00000800 | 0x00000200 | 0x00000008;
        if (SaveFileDialog.GetSaveFileName(ofn))
        {
            string file = ofn.file;
            Debug.Log(ofn.initialDir);
            Debug.Log(file);
            StartCoroutine(WaitSave(ofn.file));
        }
    }

    /// <summary>
    /// Destroys every icon and line, then hands the path to WaitReadData, whose delay lets these
    /// deferred destroys finish first. Because Destroy is deferred, childCount stays fixed during
    /// the loops, so index-based iteration reaches every child.
    /// </summary>
    IEnumerator WaitLoad(string fileName)
    {
        for (int i = 0; i < Levels.childCount; i++)
        {
            Destroy(Levels.GetChild(i).gameObject);
        }

        for (int i = 0; i < Lines.childCount; i++)
        {
            Destroy(Lines.GetChild(i).gameObject);
        }

        StartCoroutine(WaitReadData(fileName));
        yield return null;
    }

    /// <summary>
    /// Saves within the same frame, then yields once.
    /// </summary>
    IEnumerator WaitSave(string fileName)
    {
        DataSave(fileName);
        yield return null;

    }
}
