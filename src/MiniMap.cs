/*
 * Drives the in-game mini-map, where each child of the levels node is a level with a fighter
 * button and branch buttons, and the player's progress lives in GameDataManager.gameParam.
 * OperationArr[level][0] holds the level's state (0 open, 1 entering, 2 inside, 3 branch chosen),
 * and OperationArr[level][j + 1] holds the state of branch j (0 untouched, 1 picked, 2 finished).
 * LevelRandomArr[level][j + 1] holds the icon drawn for branch j. Btns changes these states on
 * clicks, the delayed EnterLevel and FinishBranch advance them, and each change is followed by
 * UpdateShow, which greys out and blocks what may not be clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class MiniMap : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last instance that ran it, so other objects can reach it.
    /// </summary>
    public static MiniMap get;

    [Header("事件的图标")]
    public Sprite[] OperationSprites;

    /// <summary>
    /// Put on images to grey them out; null restores the default material.
    /// </summary>
    [Header("灰度材质球")]
    public Material GrayMaterial;

    private Transform CurScene;
    private Transform Role;

    /// <summary>
    /// Branch slot picked by the last branch click, read by FinishBranch two seconds later.
    /// </summary>
    private int tempIndex;



    private void Awake()
    {
        get = this;
    }
    // Start is called before the first frame update
    void Start()
    {

        CurScene = transform.Find("Scroll View/Viewport/Content").GetChild(0);
        Role = CurScene.Find("role");

        //当前关卡数
        Singleton<GameDataManager>.Instance.loadData();

        // Progress restarts at the first level on every Start, even when loaded data already
        // exists.
        GameDataManager.gameParam.curLevel = 0;
        // Both tables are built only when LevelRandomArr is empty, with one entry per level keyed
        // by sibling index.
        if (GameDataManager.gameParam.LevelRandomArr.Count == 0)
        {

            int levelCount = CurScene.Find("levels").childCount;
            for (int i = 0; i < levelCount; i++)
            {
                // LevelRandomArr rows hold one slot for the level plus one per branch, all -1 for
                // no icon drawn yet; a level with 2 branches gets -1, -1, -1.
                Transform a = CurScene.Find("levels").GetChild(i).Find("branchs");
                List<int> temp = new List<int>();
                temp.Add(-1);
                for (int j = 0; j < a.childCount; j++)
                {
                    temp.Add(-1);
                }
                GameDataManager.gameParam.LevelRandomArr.Add(i, temp.ToArray());
            }

            foreach (KeyValuePair<int, int[]> item in GameDataManager.gameParam.LevelRandomArr)
            {
                // OperationArr rows start with a 0 and add one 0 per LevelRandomArr slot, so they
                // are one element longer: 4 zeros for 2 branches.
                List<int> temp = new List<int>();
                temp.Add(0);
                for (int i = 0; i < item.Value.Length; i++)
                {
                    temp.Add(0);
                }
                GameDataManager.gameParam.OperationArr.Add(item.Key, temp.ToArray());
            }
        }
        UpdateShow();

    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 读取更新显示图标
    /// </summary>
    public void UpdateShow()
    {


        var levels = CurScene.Find("levels");
        for (int i = 0; i < levels.childCount; i++)
        {
            // Every fighter button is reset to sprite 0; branches use sprites from index 1 up.
            levels.GetChild(i).Find("btn_fight1/icon").GetComponent<Image>().sprite = OperationSprites[0];
            levels.GetChild(i).Find("btn_fight1/icon").GetComponent<Image>().SetNativeSize();
            Transform branchs = levels.GetChild(i).Find("branchs");
            // Levels other than the current one are blocked and grey, apart from the previous
            // level's branches under the condition below.
            if (i != GameDataManager.gameParam.curLevel)
            {
                //关卡外的人灰色，并且不能点击
                levels.GetChild(i).Find("btn_fight1").GetComponent<CanvasGroup>().blocksRaycasts = false;
                foreach (Transform child in levels.GetChild(i).Find("btn_fight1"))
                    child.GetComponent<Image>().material = GrayMaterial;


                for (int j = 0; j < branchs.childCount; j++)
                {
                    //关卡外的人灰色，并且不能点击
                    branchs.GetChild(j).GetComponent<CanvasGroup>().blocksRaycasts = false;
                    foreach (Transform child in branchs.GetChild(j))
                        child.GetComponent<Image>().material = GrayMaterial;

                    //正在打的关卡的前一个关卡，正在打的关卡已经打完了并且没有打前一个事件点使其可以点击
                    if (GameDataManager.gameParam.curLevel > 0 && i == GameDataManager.gameParam.curLevel - 1 && GameDataManager.gameParam.OperationArr[i][j + 1] != 0 && GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] == 0)
                    {
                        branchs.GetChild(j).GetComponent<CanvasGroup>().blocksRaycasts = true;
                        foreach (Transform child in branchs.GetChild(j))
                            child.GetComponent<Image>().material = null;
                    }
                }


            }
            else //正在打的关卡内
            {

                // Inside the level (state 2 or 3), the fighter is blocked and the branches open,
                // but once any branch has a nonzero state, untouched ones are greyed. For example,
                // states 3, 0, 1, 0 for the level and its three branches leave branch 1 open and
                // grey out branches 0 and 2.
                if (GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] == 2 || GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] == 3)
                {
                    int count = 0;
                    //正在点击头像或者选择事件的时候
                    //关卡人物图标不能点击
                    levels.GetChild(i).Find("btn_fight1").GetComponent<CanvasGroup>().blocksRaycasts = false;
                    foreach (Transform child in levels.GetChild(i).Find("btn_fight1"))
                        child.GetComponent<Image>().material = GrayMaterial;

                    for (int j = 0; j < branchs.childCount; j++)
                    {
                        if (GameDataManager.gameParam.OperationArr[i][j + 1] != 0)
                            count++;

                        branchs.GetChild(j).GetComponent<CanvasGroup>().blocksRaycasts = true;
                        foreach (Transform child in branchs.GetChild(j))
                            child.GetComponent<Image>().material = null;

                    }

                    if (count > 0)
                    {
                        for (int j = 0; j < branchs.childCount; j++)
                        {
                            if (GameDataManager.gameParam.OperationArr[i][j + 1] == 0)
                            {
                                branchs.GetChild(j).GetComponent<CanvasGroup>().blocksRaycasts = false;
                                foreach (Transform child in branchs.GetChild(j))
                                    child.GetComponent<Image>().material = GrayMaterial;

                            }

                        }
                    }

                }
                else
                {
                    // State 1 leaves the fighter as Btns set it, grey and blocked; only state 0
                    // reopens it.
                    if (GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] == 0)
                    {
                        //关卡人物图标可以点击
                        levels.GetChild(i).Find("btn_fight1").GetComponent<CanvasGroup>().blocksRaycasts = true;
                        foreach (Transform child in levels.GetChild(i).Find("btn_fight1"))
                            child.GetComponent<Image>().material = null;
                    }

                    for (int j = 0; j < branchs.childCount; j++)
                    {
                        //关卡内的事件点不能点击
                        branchs.GetChild(j).GetComponent<CanvasGroup>().blocksRaycasts = false;
                        //把关卡内的灰度材质球复制给事件点
                        foreach (Transform child in branchs.GetChild(j))
                            child.GetComponent<Image>().material = GrayMaterial;
                    }
                }
            }
        }

        // On entering a level with branches, gives each branch a different random icon once;
        // LevelRandomArr[cur][1] still being -1 marks the draw as not yet done.
        if (CurScene.Find("levels").GetChild(GameDataManager.gameParam.curLevel).Find("branchs").childCount > 0 && GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] == 2)
        {
            if (GameDataManager.gameParam.LevelRandomArr[GameDataManager.gameParam.curLevel][1] == -1)
            {
                List<int> iconIndex = new List<int>();
                // The pool holds sprite indices 1 to Length - 1, and each pick is removed; with 4
                // sprites and 2 branches, the first draw is from 1, 2, 3 and the second from the
                // two left.
                for (int j = 1; j < OperationSprites.Length; j++)
                {
                    iconIndex.Add(j);
                }
                for (int j = 0; j < CurScene.Find("levels").GetChild(GameDataManager.gameParam.curLevel).Find("branchs").childCount; j++)
                {
                    Transform temp = CurScene.Find("levels").GetChild(GameDataManager.gameParam.curLevel).Find("branchs").GetChild(j);
                    int random = Random.Range(0, iconIndex.Count);
                    temp.Find("icon").GetComponent<Image>().sprite = OperationSprites[iconIndex[random]];
                    temp.Find("icon").GetComponent<Image>().SetNativeSize();
                    GameDataManager.gameParam.LevelRandomArr[GameDataManager.gameParam.curLevel][j + 1] = iconIndex[random];
                    iconIndex.RemoveAt(random);

                }
            }


        }


    }
    public void Btns(Transform target)
    {
        // A parent whose name starts with "level" marks a fighter button; a parent named branchs
        // marks a branch button.
        if (target.parent.name.Substring(0, 5) == "level")
        {
            // Slerp clamps t to 1, so the role moves straight to the target.
            Role.position = Vector3.Slerp(Role.position, target.position, 2f);
            //关卡状态不是打和游戏中才马上可以点进去
            if (GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] == 0)
            {
                //点击时候将关卡变灰
                target.GetComponent<CanvasGroup>().blocksRaycasts = false;
                foreach (Transform child in target)
                    child.GetComponent<Image>().material = GrayMaterial;
                // State 1 blocks further clicks until EnterLevel sets state 2 two seconds later.
                GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] = 1;



                //延时进入关卡并且头像创建身上
                Invoke("EnterLevel", 2f);

                Debug.Log(GameDataManager.gameParam.curLevel + "====curLevel=");




                UpdateShow();
            }
        }
        else if (target.parent.name == "branchs")
        {


            Role.position = target.position;
            // Branch j uses state slot j + 1, slot 0 being the level's own state; this local hides
            // the field, so the field is assigned through this.tempIndex below.
            int tempIndex = target.GetSiblingIndex() + 1;
            // The level index is the sibling index of the branch's level.
            int tempLevel = target.parent.parent.GetSiblingIndex();
            if (GameDataManager.gameParam.OperationArr[tempLevel][tempIndex] == 0)
            {
                //越过2和3直接进入3相当于闪烁等图标点击操作

                GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] = 3;
                GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][tempIndex] = 1;

                this.tempIndex = tempIndex;
                Invoke("FinishBranch", 2f);



                Debug.Log(GameDataManager.gameParam.LevelRandomArr[GameDataManager.gameParam.curLevel][target.GetSiblingIndex() + 1] + "===target.GetSiblingIndex()======");



                UpdateShow();

                Debug.Log("222222222222222222222222222222222");
            }

        }
    }

    /// <summary>
    /// Runs two seconds after a fighter click; state 2 lets UpdateShow open the branches and draw
    /// their icons.
    /// </summary>
    void EnterLevel()
    {
        GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][0] = 2;
        UpdateShow();
    }

    //select对话
    void FinishBranch()
    {


        // Acts only if the branch is still marked picked, then marks it finished.
        if (GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][tempIndex] == 1)
        {
            GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel][tempIndex] = 2;

            // Completing a branch moves play on to the next level; the last level has none.
            if (GameDataManager.gameParam.curLevel < CurScene.Find("levels").childCount - 1)
                GameDataManager.gameParam.curLevel++;

            UpdateShow();
        }

    }

    void AnimScale()
    {

    }
}
