/*
 * A card-group editor page built on TTUIPage. Awake caches the views and row templates, hides
 * every view and wires the buttons, and Refresh reloads the groups and lists them. A group row
 * opens either the card-list editor (EditGroupCards) or the field editor (ShowCreateGroupPanel);
 * both set curCardGroup, which SaveCurGroup then writes through CardEditCore and reloads. Card
 * rows are clones of Item_card named by card ID, and saving the card list reads those names back
 * in row order. Field rows are built by reflection over CardGroup, and saving reads them back by
 * the same field order and child index.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;


public class ECard_Group : TTUIPage
{
    private Transform Panel_CardGroup;
    private Transform Item_group;
    /// <summary>
    /// Template row cloned by CreateCardObj for both the picker and the group's card list.
    /// </summary>
    private Transform Item_card;
    private Transform ListView_allCard;
    private Transform ListView_groupCard;
    private Transform ListView_allGroup;
    private Transform Content_allCard;
    private Transform Content_group;
    private Transform Content_groupCard;
    private Transform Content_groupEdit;
    /// <summary>
    /// Template row cloned once per CardGroup field in ShowCreateGroupPanel.
    /// </summary>
    private Transform Item_groupEdit;
    /// <summary>
    /// Group being edited, set only by EditGroupCards or ShowCreateGroupPanel; AllCardOp and
    /// SaveCurGroup dereference it, so one of those must run first.
    /// </summary>
    private CardGroup curCardGroup;
    /// <summary>
    /// Rows of the card picker, rebuilt from scratch by each ShowAllCard call.
    /// </summary>
    private List<GameObject> allCardObjs = new List<GameObject>();
    /// <summary>
    /// Rows of the current group's cards; on save their names, in list order, become CIDList.
    /// </summary>
    private List<GameObject> curGroupCardObjs = new List<GameObject>();
    /// <summary>
    /// False limits the picker to cards whose CID parts at index 2 and 3 are both "0"; Button_4
    /// flips it.
    /// </summary>
    private bool isShowAllCard = false;

    public ECard_Group() : base(UIType.Normal, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "PrefabsEditor/CardEditor/ECard_Group";
    }


    public override void Awake(GameObject go)
    {
        // These children must exist in the prefab, because the results are dereferenced below
        // without null checks.
        ListView_allCard = transform.Find("ListView_allCard");
        ListView_groupCard = transform.Find("ListView_groupCard");
        ListView_allGroup = transform.Find("ListView_allGroup");
        Panel_CardGroup = transform.Find("Panel_CardGroup");


        Content_allCard = ListView_allCard.Find("Viewport/Content");
        Content_groupCard = ListView_groupCard.Find("Viewport/Content");

        Content_group = ListView_allGroup.Find("Viewport/Content");

        Item_card = transform.Find("Item_card");
        Item_group = transform.Find("Item_group");

        // Field rows are created here in GetFields order, and SaveCurGroup reads them back by
        // child index.
        Content_groupEdit = Panel_CardGroup.Find("ListView/Viewport/Content");
        Item_groupEdit = Panel_CardGroup.Find("Item_groupEdit");

        //卡片选择
        ListView_allCard.gameObject.SetActive(false);
        //卡组
        ListView_groupCard.gameObject.SetActive(false);
        //卡组导航
        ListView_allGroup.gameObject.SetActive(false);
        //卡组编辑
        Panel_CardGroup.gameObject.SetActive(false);

        //创建新组
        transform.Find("Button_1").GetComponent<Button>().onClick.AddListener(() => { ShowCreateGroupPanel(new CardGroup()); });
        //关闭
        transform.Find("Button_2").GetComponent<Button>().onClick.AddListener(() => { Hide(); });


        //刷新
        ListView_allGroup.Find("Button_1").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Reloads the groups before ShowAllGroup rebuilds its rows from CardGroupLib.
            Singleton<CardManager>.Instance.ReLoadCardGroupFormJsonData();
            ShowAllGroup();
            ShowPage<ShowMsg>("刷新成功!");
        });


        //保存组数据
        Panel_CardGroup.Find("Button_1").GetComponent<Button>().onClick.AddListener(() => { SaveCurGroup("GroupData"); });
        //返回
        Panel_CardGroup.Find("Button_2").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Leaves curCardGroup unchanged, since field values are copied from the rows only by
            // SaveCurGroup("GroupData").
            Panel_CardGroup.gameObject.SetActive(false);
            ShowAllGroup();
        });


        //返回卡组导航
        ListView_groupCard.Find("Button_1").GetComponent<Button>().onClick.AddListener(() => { ShowAllGroup(); });
        //保存卡组
        ListView_groupCard.Find("Button_2").GetComponent<Button>().onClick.AddListener(() => { SaveCurGroup("GroupCards"); });
        //删除
        ListView_groupCard.Find("Button_3").GetComponent<Button>().onClick.AddListener(() => { CurGroupCardOp("Del"); });
        //全选
        ListView_groupCard.Find("Button_4").GetComponent<Button>().onClick.AddListener(() => { CurGroupCardOp("All"); });
        //打开卡片选择
        ListView_groupCard.Find("Button_5").GetComponent<Button>().onClick.AddListener(() => { ShowAllCard(); });


        //添加选中卡片
        ListView_allCard.Find("Button_1").GetComponent<Button>().onClick.AddListener(() => { AllCardOp("Add"); });
        //全选
        ListView_allCard.Find("Button_2").GetComponent<Button>().onClick.AddListener(() => { AllCardOp("All"); });

        //取消选择
        ListView_allCard.Find("Button_3").GetComponent<Button>().onClick.AddListener(() => { AllCardOp("Clr"); });
        //切换白卡/所有卡
        ListView_allCard.Find("Button_4").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The label is set to the view the next click will switch to, so it always names the
            // mode not currently shown.
            if (isShowAllCard)
            {
                ListView_allCard.Find("Button_4").Find("Text").GetComponent<Text>().text = "所有卡";
                isShowAllCard = false;
            }
            else
            {
                ListView_allCard.Find("Button_4").Find("Text").GetComponent<Text>().text = "白卡";
                isShowAllCard = true;
            }

            // Rebuilds the picker so the new filter takes effect immediately.
            ShowAllCard();
        });
    }


    /// <summary>
    /// Reloads the groups and rebuilds the group list each time Refresh runs.
    /// </summary>
    public override void Refresh()
    {
        Singleton<CardManager>.Instance.ReLoadCardGroupFormJsonData();
        ShowAllGroup();
    }


    /// <summary>
    /// "Del" removes the ticked rows and "All" flips every row's toggle; any other string does
    /// nothing. CIDList is not touched until SaveCurGroup("GroupCards").
    /// </summary>
    private void CurGroupCardOp(string str)
    {
        if (str == "Del")
        {
            // Walks backwards so RemoveAt does not shift rows not yet visited; with rows 0 to 2
            // ticked at 0 and 2, index 2 is removed first and index 0 is still valid.
            for (int i = curGroupCardObjs.Count - 1; i >= 0; i--)
            {
                if (curGroupCardObjs[i].transform.Find("Toggle").GetComponent<Toggle>().isOn)
                {
                    UnityEngine.Object.Destroy(curGroupCardObjs[i]);
                    curGroupCardObjs.RemoveAt(i);
                }
            }
        }
        else if (str == "All")
        {
            foreach (var cardObj in curGroupCardObjs)
            {
                // Flips rather than sets, so pressing it with some rows ticked inverts the
                // selection.
                cardObj.transform.Find("Toggle").GetComponent<Toggle>().isOn = !cardObj.transform.Find("Toggle").GetComponent<Toggle>().isOn;
            }
        }
    }

    /// <summary>
    /// "Add" clones ticked picker rows into the group list, "All" ticks every picker row, "Clr"
    /// unticks them; other strings do nothing.
    /// </summary>
    private void AllCardOp(string str)
    {
        if (str == "Add")
        {
            int count = 0;
            foreach (var cardObj in allCardObjs)
            {
                if (cardObj.transform.Find("Toggle").GetComponent<Toggle>().isOn)
                {
                    if (curCardGroup.CIDList == null)
                    {
                        curCardGroup.CIDList = new List<string>();
                    }

                    // Unticked before cloning, so both the picker row and its clone end up
                    // unticked.
                    cardObj.transform.Find("Toggle").GetComponent<Toggle>().isOn = false;
                    count++;
                    // Nothing prevents duplicates: adding the same card twice gives two rows and
                    // two CIDList entries on save.
                    GameObject obj = UnityEngine.Object.Instantiate(cardObj, Content_groupCard);
                    // Unity's Instantiate names the copy with a "(Clone)" suffix; restoring the
                    // CID name keeps SaveCurGroup reading the right ID.
                    obj.name = cardObj.name;
                    curGroupCardObjs.Add(obj);
                }
            }

            // Shows the message only when at least one card was added.
            if (count != 0)
            {
                ShowPage<ShowMsg>("添加了" + count + "张牌");
            }
        }
        else if (str == "All")
        {
            foreach (var cardObj in allCardObjs)
            {
                cardObj.transform.Find("Toggle").GetComponent<Toggle>().isOn = true;
            }
        }
        else if (str == "Clr")
        {
            foreach (var cardObj in allCardObjs)
            {
                cardObj.transform.Find("Toggle").GetComponent<Toggle>().isOn = false;
            }
        }
    }


    /// <summary>
    /// Hides the other three views, clears the old group rows and creates one row per entry in
    /// CardGroupLib.
    /// </summary>
    private void ShowAllGroup()
    {
        ListView_groupCard.gameObject.SetActive(false);
        ListView_allCard.gameObject.SetActive(false);
        Panel_CardGroup.gameObject.SetActive(false);
        // Unity's Destroy is deferred to the end of the frame, so childCount stays constant during
        // this loop and every old row gets destroyed.
        for (int i = 0; i < Content_group.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(Content_group.transform.GetChild(i).gameObject);
        }

        foreach (var group in Singleton<CardManager>.Instance.CardGroupLib)
        {
            Transform item = UnityEngine.Object.Instantiate(Item_group, Content_group).transform;

            item.Find("Text_1").GetComponent<Text>().text = group.Value.CSName;
            item.Find("Text_2").GetComponent<Text>().text = group.Value.CSID;
            // A group with no CIDList shows "0" cards.
            item.Find("Text_3").GetComponent<Text>().text = group.Value.CIDList == null ? "0" : group.Value.CIDList.Count.ToString();

            //编辑
            item.Find("Button_1").GetComponent<Button>().onClick.AddListener(() =>
            {
                ListView_allGroup.gameObject.SetActive(false);
                EditGroupCards(group.Value);
            });
            //基础数据
            item.Find("Button_2").GetComponent<Button>().onClick.AddListener(() =>
            {
                ListView_allGroup.gameObject.SetActive(false);
                ShowCreateGroupPanel(group.Value);
            });
            item.Find("Button_3").GetComponent<Button>().onClick.AddListener(() => { });
        }


        ListView_allGroup.gameObject.SetActive(true);
    }


    /// <summary>
    /// Sets curCardGroup and rebuilds the card rows from CIDList in stored order, so the list shows
    /// the saved order.
    /// </summary>
    private void EditGroupCards(CardGroup cardGroupData)
    {
        curCardGroup = cardGroupData;
        if (curCardGroup.CIDList == null)
        {
            curCardGroup.CIDList = new List<string>();
        }

        // Cleared before the old rows are destroyed so no stale reference survives into a later
        // save.
        curGroupCardObjs.Clear();
        for (int i = 0; i < Content_groupCard.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(Content_groupCard.transform.GetChild(i).gameObject);
        }

        foreach (var cid in curCardGroup.CIDList)
        {
            var card = Singleton<CardManager>.Instance.GetCard(cid);
            var obj = CreateCardObj(card, Content_groupCard);
            curGroupCardObjs.Add(obj);
        }

        ListView_groupCard.gameObject.SetActive(true);
    }


    /// <summary>
    /// Clones Item_card under root, names it with the card's CID and fills the labels; enum-like
    /// values go through EditorStr for display text.
    /// </summary>
    private GameObject CreateCardObj(Card card, Transform root)
    {
        Transform item = UnityEngine.Object.Instantiate(Item_card, root);
        // The row name is the only place the CID is kept; both AllCardOp and SaveCurGroup rely on
        // it.
        item.name = card.CID;
        item.transform.Find("Text_1").GetComponent<Text>().text = card.CName;
        item.transform.Find("Text_2").GetComponent<Text>().text = Singleton<EditorStr>.Instance.Get(card.Quality.ToString());
        item.transform.Find("Text_3").GetComponent<Text>().text = Singleton<EditorStr>.Instance.Get(card.CType.ToString());
        item.transform.Find("Text_4").GetComponent<Text>().text = card.CTextDict;
        item.transform.Find("Text_5").GetComponent<Text>().text = card.Consume.ToString();
        item.transform.Find("Text_6").GetComponent<Text>().text = Singleton<EditorStr>.Instance.Get(card.Star.ToString());

        item.transform.Find("Image").GetComponent<Image>().sprite = SingletonMonoBehaviour<CardEditCore>.Instance.LoadCardHeadSprite(card);
        // New rows always start unticked.
        item.transform.Find("Toggle").GetComponent<Toggle>().isOn = false;

        return item.gameObject;
    }


    /// <summary>
    /// Clears and rebuilds the picker from CardLib, filtered by isShowAllCard.
    /// </summary>
    private void ShowAllCard()
    {
        allCardObjs.Clear();
        //移除旧卡
        for (int i = 0; i < Content_allCard.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(Content_allCard.transform.GetChild(i).gameObject);
        }

        Singleton<CardManager>.Instance.Init();
        var data = new Dictionary<string, Card>();
        if (isShowAllCard)
        {
            foreach (var typeCards in Singleton<CardManager>.Instance.CardLib)
            {
                // Merges each type's dictionary into one map keyed by card key.
                data = DictionaryExtension.MergeDictionary2<string, Card>(data, typeCards.Value);
            }
        }
        else
        {
            foreach (var typeCards in Singleton<CardManager>.Instance.CardLib)
            {
                foreach (var card in typeCards.Value)
                {
                    // Requires every CID to split into at least four parts; a shorter one throws
                    // IndexOutOfRangeException.
                    string[] strSplit = card.Value.CID.Split(CardManager.IDSplit);

                    if (strSplit[2] == "0" && strSplit[3] == "0")
                    {
                        // Dictionary.Add throws if two card types hold the same key.
                        data.Add(card.Key, card.Value);
                    }
                }
            }
        }


        foreach (var cardPair in data)
        {
            var obj = CreateCardObj(cardPair.Value, Content_allCard);

            allCardObjs.Add(obj);
        }


        ListView_allCard.gameObject.SetActive(true);
    }

    /// <summary>
    /// "GroupData" copies the field rows into curCardGroup; "GroupCards" rebuilds CIDList from the
    /// card rows. Both save the group file and reload the groups.
    /// </summary>
    private void SaveCurGroup(string ts)
    {
        if (ts == "GroupData")
        {
            int count = 0;

            // Pairs the n-th field with the n-th field row, which holds only because
            // ShowCreateGroupPanel creates rows with the same GetFields call and flags.
            foreach (var field in typeof(CardGroup).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
            {
                object val = GetDataByUIField(field, Content_groupEdit.GetChild(count));
                // Null comes back for field types without an editor, so those fields keep their
                // current value.
                if (val != null)
                {
                    field.SetValue(curCardGroup, val);
                }

                count++;
            }

            SingletonMonoBehaviour<CardEditCore>.Instance.SaveCardGroupFile(curCardGroup);
            Singleton<CardManager>.Instance.ReLoadCardGroupFormJsonData();
            // Returns to the group list after saving the fields.
            ShowAllGroup();
        }
        else if (ts == "GroupCards")
        {
            // Rows removed with "Del" are dropped here, since the list is rebuilt only from the
            // remaining rows.
            curCardGroup.CIDList.Clear();
            // Walks the rows from first to last, so the saved CIDList keeps the on-screen order.
            for (int i = 0; i < curGroupCardObjs.Count; i++)
            {
                curCardGroup.CIDList.Add(curGroupCardObjs[i].name);
            }

            SingletonMonoBehaviour<CardEditCore>.Instance.SaveCardGroupFile(curCardGroup);
            // Stays on the card-list view after saving, unlike the field save.
            Singleton<CardManager>.Instance.ReLoadCardGroupFormJsonData();
        }
    }

    /// <summary>
    /// Sets curCardGroup and builds one editor row per CardGroup field, showing an input field for
    /// float, string and int, a toggle for bool and a dropdown for enums; other types show no
    /// control.
    /// </summary>
    private void ShowCreateGroupPanel(CardGroup cardGroupData)
    {
        curCardGroup = cardGroupData;
        if (curCardGroup.CIDList == null)
        {
            curCardGroup.CIDList = new List<string>();
        }

        for (int i = 0; i < Content_groupEdit.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(Content_groupEdit.transform.GetChild(i).gameObject);
        }

        foreach (var field in typeof(CardGroup).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
        {
            Transform item = UnityEngine.Object.Instantiate(Item_groupEdit, Content_groupEdit);
            // Row names match field names, though saving finds rows by index, not by name.
            item.name = field.Name;

            string text = Singleton<EditorStr>.Instance.Get(field.Name);
            item.transform.Find("Text").GetComponent<Text>().text = text;
            Transform InputField = item.transform.Find("InputField");
            Transform Toggle = item.transform.Find("Toggle");
            Transform Dropdown = item.transform.Find("Dropdown");

            // Non-short-circuit | on bools gives the same result as ||, as every operand is
            // evaluated anyway.
            InputField.gameObject.SetActive(field.FieldType == typeof(float) | field.FieldType == typeof(string) | field.FieldType == typeof(int));
            Toggle.gameObject.SetActive(field.FieldType == typeof(bool));
            Dropdown.gameObject.SetActive(field.FieldType.BaseType == typeof(Enum));

            if (field.FieldType.BaseType == typeof(Enum))
            {
                UnityEngine.UI.Dropdown drop = Dropdown.GetComponent<UnityEngine.UI.Dropdown>();
                drop.options.Clear();
                // Options follow Enum.GetNames order, and drop.value is set from the enum's
                // integer value, so index and value line up only for enums numbered 0, 1, 2 and so
                // on; with {A=0, B=1} a value of B selects index 1.
                foreach (var name in Enum.GetNames(field.FieldType))
                {
                    var Option = new UnityEngine.UI.Dropdown.OptionData();
                    Option.text = Singleton<EditorStr>.Instance.Get(name);
                    drop.options.Add(Option);
                }

                // A boxed value-type field is never null, so this check only matters for string
                // fields.
                if (field.GetValue(cardGroupData) != null)
                {
                    drop.value = (int)field.GetValue(cardGroupData);
                }
            }
            else if (field.FieldType == typeof(float) | field.FieldType == typeof(string) | field.FieldType == typeof(int))
            {
                if (field.GetValue(cardGroupData) != null)
                {
                    InputField.GetComponent<UnityEngine.UI.InputField>().text = field.GetValue(cardGroupData).ToString();
                }
            }
            else if (field.FieldType == typeof(bool))
            {
                if (field.GetValue(cardGroupData) != null)
                {
                    Toggle.GetComponent<UnityEngine.UI.Toggle>().isOn = (bool)field.GetValue(cardGroupData);
                }
            }
        }

        Panel_CardGroup.gameObject.SetActive(true);
        // Moves the panel to last sibling so it draws above the other views.
        Panel_CardGroup.SetAsLastSibling();
    }


    /// <summary>
    /// Reads a field row's control and returns the boxed value, or null for unsupported field
    /// types.
    /// </summary>
    private object GetDataByUIField(FieldInfo field, Transform ts)
    {
        if (field.FieldType.BaseType == typeof(Enum))
        {
            return ts.Find("Dropdown").GetComponent<Dropdown>().value;
        }

        if (field.FieldType == typeof(string))
        {
            //文本
            return ts.Find("InputField").GetComponent<InputField>().text;
        }
        else if (field.FieldType == typeof(float))
        {
            string des = ts.Find("InputField").GetComponent<InputField>().text;
            if (des == null || des == "")
            {
                // An empty input becomes -1, so "" saves as -1; non-numeric text such as "abc"
                // makes float.Parse throw FormatException.
                des = "-1";
            }

            return float.Parse(des);
        }
        else if (field.FieldType == typeof(int))
        {
            string des = ts.Find("InputField").GetComponent<InputField>().text;
            if (des == null || des == "")
            {
                // Same rule as the float case: an empty input yields -1 and non-numeric text
                // throws.
                des = "-1";
            }

            return int.Parse(des);
        }
        else if (field.FieldType == typeof(bool))
        {
            return ts.Find("Toggle").GetComponent<Toggle>().isOn;
        }

        return null;
    }
}
