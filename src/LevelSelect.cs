/*
 * Builds the level-select map from the "test" level data: it creates one icon per stage, draws a
 * road between each stage and its next targets, and places the role marker. Progress lives in
 * GameDataManager.gameParam. OperationArr holds {state, iconIndex} per stage sibling index, and
 * NextTargetArr holds a comma-separated target list. State 1 makes a stage clickable, state 2
 * unlocks its targets, and state 3 widens its roads. Clicking a stage saves the new state, locks
 * every stage, moves the role there and may load the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour
{
    public static LevelSelect get;

    [Header("事件的图标")]
    public Sprite[] OperationSprites;
    [Header("旗子")]
    public Sprite[] Flags;
    [Header("杆子1")]
    public Sprite[] Pole1;
    [Header("杆子2")]
    public Sprite[] Pole2;
    [Header("灰度材质球")]
    public Material GrayMaterial;
    [Header("路径图片")]
    public Sprite[] roadPng;

    private Transform ScrollView;
    private Transform CurScene;
    private Transform Content;
    private Transform Gaodu;
    private Transform Levels;
    private Transform Lines;
    private Transform Role;
    void Awake()
    {
        get = this;
    }
    void Start()
    {
        ScrollView = transform.Find("Scroll View");
        Content = ScrollView.Find("Viewport/Content");
        CurScene = Content.GetChild(0);
        Gaodu = transform.Find("gaodu");
        Levels = CurScene.Find("levels");
        Lines = CurScene.Find("lines");
        Role = CurScene.Find("role");
        // Each entry's AllDataStr is split on '_' into four parts: the position "(x,y,z)", the
        // icon index, the sibling index and the next-target list.
        ReadJson.LevelSelectData levelSelectData = ReadJson.Instance.Json_LevelSelectData("Data/LevelSelect/test");
        if (levelSelectData != null)
        {
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, levelSelectData.ScrollViewHeight);
            ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;

            for (int i = 0; i < levelSelectData.levelBtnLists.Count; i++)
            {
                string[] xyzStr = (levelSelectData.levelBtnLists[i].AllDataStr.Split('_'));
                xyzStr[0] = xyzStr[0].TrimStart('(');
                xyzStr[0] = xyzStr[0].TrimEnd(')');

                string[] xyzStr1 = xyzStr[0].Split(',');
                int iconIndex = int.Parse(xyzStr[1]);
                int index = int.Parse(xyzStr[2]);
                string nextTargetStr = xyzStr[3];
                Vector3 xyz = new Vector3(float.Parse(xyzStr1[0]), float.Parse(xyzStr1[1]), float.Parse(xyzStr1[2]));

                Transform tempItem = CreateLevelIcon();

                tempItem.SetSiblingIndex(index);
                tempItem.localPosition = xyz;

                tempItem.Find("icon").GetComponent<Image>().sprite = OperationSprites[iconIndex];
                // Icon 5 uses the second flag and pole sprites, resized to their native size.
                if (iconIndex == 5)
                {
                    tempItem.Find("flag").GetComponent<Image>().sprite = Flags[1];
                    tempItem.Find("pole1").GetComponent<Image>().sprite = Pole1[1];
                    tempItem.Find("pole2").GetComponent<Image>().sprite = Pole2[1];
                    tempItem.Find("flag").GetComponent<Image>().SetNativeSize();
                    tempItem.Find("pole1").GetComponent<Image>().SetNativeSize();
                    tempItem.Find("pole2").GetComponent<Image>().SetNativeSize();
                }
                tempItem.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Btns(tempItem);
                });
            }

            // On level 1 the stored progress is rebuilt from the level data: every stage starts in
            // state 0, then stage 0 is set to 1 so it is the first clickable stage.
            if (GameDataManager.gameParam.curLevel == 1)
            {
                GameDataManager.gameParam.OperationArr.Clear();
                GameDataManager.gameParam.NextTargetArr.Clear();

                for (int i = 0; i < levelSelectData.levelBtnLists.Count; i++)
                {
                    string[] xyzStr = (levelSelectData.levelBtnLists[i].AllDataStr.Split('_'));

                    int iconIndex = int.Parse(xyzStr[1]);
                    int index = int.Parse(xyzStr[2]);
                    string nextTargetStr = xyzStr[3];
                    GameDataManager.gameParam.OperationArr.Add(index, new int[] { 0, iconIndex });                   
                    GameDataManager.gameParam.NextTargetArr.Add(index, nextTargetStr);
                }               
                GameDataManager.gameParam.OperationArr[0][0] = 1;
            }
        }

        StartUpdateAllLines();

        Debug.Log($" === curlevel=={GameDataManager.gameParam.curLevel}");
       

        // Stages are keyed from 0 while curLevel counts from 1, so stage curLevel-2 is the level
        // just played. It is marked 2, which unlocks its targets.
        if (GameDataManager.gameParam.curLevel > 1)
        {
            GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel - 2][0] = 2;

            // The role stands on stage curLevel-1 if that stage is already chosen (state 1),
            // otherwise on the stage just played. For example, with curLevel 3, stage 1 is marked
            // 2 and the role goes to stage 2 or stage 1.
            if (GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel-1][0] == 1)
            {
                Role.localPosition = Levels.GetChild(GameDataManager.gameParam.curLevel - 1).localPosition;
            }
            else if (GameDataManager.gameParam.OperationArr[GameDataManager.gameParam.curLevel - 1][0] == 0)
            {
                
                Role.localPosition = Levels.GetChild(GameDataManager.gameParam.curLevel - 2).localPosition;
            }
          
        }


        for (int i = 0; i < GameDataManager.gameParam.OperationArr.Count; i++)
        {
            Debug.Log(GameDataManager.gameParam.OperationArr[i][0] + "===GameDataManager.gameParam.OperationArr[i][0]==" + i);
        }

        //关闭不可交互的
        for (int i = 0; i < Levels.childCount; i++)
        {
            // Every stage is first greyed and made unclickable; UpdateShow then re-enables only
            // what the saved states allow, so this must run before it.
            Transform itemParent = Levels.GetChild(i);
            for (int j = 0; j < itemParent.childCount; j++)
            {
                itemParent.GetChild(j).GetComponent<Image>().material = GrayMaterial;
            }

            itemParent.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        UpdateShow();

    }

    private Transform CreateLevelIcon()
    {
        // The icon prefab is loaded from Resources each call and parented under "levels", so its
        // sibling index keys OperationArr and NextTargetArr.
        GameObject returnObj = Instantiate((Resources.Load("Prefabs/UI/LevelSelect/levelIcon") as GameObject), new Vector3(0, 0, 0), Quaternion.identity, CurScene.Find("levels"));

        return returnObj.transform;
    }
    /// <summary>
    /// 初始化所有的路径
    /// </summary>
    private void StartUpdateAllLines()
    {
        // For each stage i, every listed target k gets a road named "i_k", created if absent and
        // otherwise realigned. Empty list entries are skipped, so NextTargetArr "1,2," gives roads
        // "0_1" and "0_2" for stage 0.
        for (int i = 0; i < Levels.childCount; i++)
        {
            string[] str = (GameDataManager.gameParam.NextTargetArr[i].Split(','));

            for (int j = 0; j < str.Length; j++)
            {
                for (int k = 0; k < Levels.childCount; k++)
                {
                    string lineName1 = i.ToString() + "_" + k.ToString();

                    if (str[j] != "" && int.Parse(str[j]) == k)
                    {
                        if (Lines.Find(lineName1))
                        {
                            UpdateLine(Levels.GetChild(i), Levels.GetChild(k));
                        }
                        else
                        {
                            CreateLine(Levels.GetChild(i), Levels.GetChild(k));
                        }

                    }
                }
            }
        }
    }
    /// <summary>
    /// 生成路径
    /// </summary>
    private void CreateLine(Transform oldTarget, Transform newTarget)
    {
        GameObject lineObj = Instantiate((Resources.Load("Prefabs/UI/LevelSelect/line") as GameObject), new Vector3(0, 0, 0), Quaternion.identity, CurScene.Find("lines"));

        // The road is named "from_to" by sibling indices, the same name that UpdateLine,
        // UpdateShow and Btns look it up by.
        lineObj.transform.name = oldTarget.GetSiblingIndex().ToString() + "_" + newTarget.GetSiblingIndex().ToString();

        UpdateLine(oldTarget, newTarget);

    }
    /// <summary>
    /// 更新路径
    /// </summary>
    private void UpdateLine(Transform oldTarget, Transform newTarget)
    {
        string lineName1 = oldTarget.GetSiblingIndex().ToString() + "_" + newTarget.GetSiblingIndex().ToString();


        // The road is anchored at the start stage, rotated by atan2 of the offset, and stretched
        // to the distance divided by its world x-scale to get local units. From (0,0) to (100,100)
        // at scale 1, that gives 45 degrees and a length of about 141.4.
        Transform line = Lines.Find(lineName1);
        line.position = oldTarget.position;
        float yDelta = (newTarget.position.y - oldTarget.position.y);

        //                                                                               角度
        float t = (Mathf.Atan2(yDelta, (newTarget.position.x - oldTarget.position.x))) * Mathf.Rad2Deg;
        line.rotation = Quaternion.Euler(new Vector3(0, 0, t));

        //                                                                                    长度!!
        float length = Vector3.Distance(newTarget.position, oldTarget.position) / line.lossyScale.x;
        // The width, in the line's own units, spans the distance between the two stages; a height
        // of 10 keeps the road thin until it is marked as travelled.
        line.GetComponent<RectTransform>().sizeDelta = new Vector2(length, 10);
    }
    void Update()
    {
     
    }
    /// <summary>
    /// 更新路径颜色状态
    /// </summary>
    public void UpdateShow()
    {
        // Applies each stage's saved state to the display, then saves the data.
        for (int i = 0; i < Levels.childCount; i++)
        {
            int k = GameDataManager.gameParam.OperationArr[i][0];

            // State 1: only this stage is coloured and clickable.
            if (k == 1)
            {
                Transform itemParent = Levels.GetChild(i);
                for (int j = 0; j < itemParent.childCount; j++)
                {
                    itemParent.GetChild(j).GetComponent<Image>().material = null;
                }

                itemParent.GetComponent<CanvasGroup>().blocksRaycasts = true;
                AnimScale(itemParent);
            }
            else if (k == 2)
            {
                // State 2: this stage is coloured, and each stage in its target list is coloured
                // and made clickable.
                foreach (Transform item in Levels.GetChild(i))
                {
                    item.GetComponent<Image>().material = null;
                }
                string[] str = (GameDataManager.gameParam.NextTargetArr[i].Split(','));
                for (int j = 0; j < str.Length; j++)
                {
                    if (str[j] != "")
                    {
                        Transform itemParent = Levels.GetChild(int.Parse(str[j]));

                        foreach (Transform item in itemParent)
                        {
                            item.GetComponent<Image>().material = null;
                        }

                        itemParent.GetComponent<CanvasGroup>().blocksRaycasts = true;
                        AnimScale(itemParent);
                    }
                }
            }
            else if (k == 3)
            {
                // State 3: this stage is coloured, and its existing roads are raised to height 100
                // with the first road sprite to show they have been travelled.
                foreach (Transform item in Levels.GetChild(i))
                {
                    item.GetComponent<Image>().material = null;
                }
                if (GameDataManager.gameParam.NextTargetArr[i] != "")
                {
                    string[] str = (GameDataManager.gameParam.NextTargetArr[i].Split(','));
                    for (int j = 0; j < str.Length; j++)
                    {
                        if (str[j] != "" && Lines.Find(i + "_" + str[j]))
                        {
                            Vector2 v2 = Lines.Find(i + "_" + str[j]).GetComponent<RectTransform>().sizeDelta;
                            Lines.Find(i + "_" + str[j]).GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x, 100);
                            Lines.Find(i + "_" + str[j]).GetComponent<Image>().sprite = roadPng[0];

                        }
                    }
                }
            }
        }
        Singleton<GameDataManager>.Instance.writeData();
    }
    public void Btns(Transform target)
    {
        for (int i = 0; i < GameDataManager.gameParam.OperationArr.Count; i++)
        {
            // The first stage found in state 2 moves to state 3 and the scan stops. Stages before
            // it already in state 3 get their roads widened, the same way UpdateShow does.
            if (GameDataManager.gameParam.OperationArr[i][0] == 2)
            {
                GameDataManager.gameParam.OperationArr[i][0] = 3;
                break;
            }

            if (GameDataManager.gameParam.OperationArr[i][0] == 3)
            {

                if (GameDataManager.gameParam.NextTargetArr[i] != "")
                {


                    string[] str = (GameDataManager.gameParam.NextTargetArr[i].Split(','));
                    for (int j = 0; j < str.Length; j++)
                    {
                        if (str[j] != "" && Lines.Find(i + "_" + str[j]))
                        {
                            Debug.Log(i + "_" + str[j] + "==========");

                            Vector2 v2 = Lines.Find(i + "_" + str[j]).GetComponent<RectTransform>().sizeDelta;
                            Lines.Find(i + "_" + str[j]).GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x, 100);
                            Lines.Find(i + "_" + str[j]).GetComponent<Image>().sprite = roadPng[0];

                        }
                    }

                }
            }


        }

        // The clicked stage becomes state 1 and is saved before the animation, so the choice
        // persists even if the scene is left.
        GameDataManager.gameParam.OperationArr[target.GetSiblingIndex()][0] = 1;

        Singleton<GameDataManager>.Instance.writeData();

        // Every clickable stage is greyed, has its tweens killed, is reset to scale 1 and made
        // unclickable, so nothing can be clicked while the role moves.
        for (int i = 0; i < Levels.childCount; i++)
        {
            if (Levels.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts == true)
            {
                Transform itemParent = Levels.GetChild(i);
                foreach (Transform item in itemParent)
                {
                    item.GetComponent<Image>().material = GrayMaterial;
                }

                itemParent.DOKill();
                itemParent.localScale = new Vector3(1, 1, 1);
                itemParent.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }



        Debug.Log(GameDataManager.gameParam.OperationArr[target.GetSiblingIndex()][1] + "===iconIndex==");
        // After the 0.8 s move, the stage's icon index decides the outcome: icons 2 and 5 load the
        // game scene, and icons 0, 1, 3 and 4 stay on the map.
        Role.DOLocalMove(target.localPosition, 0.8f).OnComplete(() =>
        {
            switch (GameDataManager.gameParam.OperationArr[target.GetSiblingIndex()][1])
            {
                case 0:
                case 1:


                case 3:
                case 4:

                    return;
                case 2:
                case 5:
           
                    Loader.Load(Loader.Scene.Game,false,0.5f,"Black");
                    
                    break;
            }


        });

    }


    /// <summary>
    /// After two seconds, marks the given stage as state 2 and refreshes the display so its targets
    /// unlock.
    /// </summary>
    IEnumerator Ends(Transform target)
    {

        yield return new WaitForSeconds(2);

        GameDataManager.gameParam.OperationArr[target.GetSiblingIndex()][0] = 2;

        UpdateShow();
    }
    private void AnimScale(Transform target)
    {

    }
}
