/*
 * Lists cards from CardManager as editable rows, writes an edited unit card back to its own JSON
 * file, and keeps DefaultCardData.json holding the highest card number seen. Awake wires the
 * toolbar and caches the list container and the row template. Refresh rebuilds every row and
 * attaches per-row buttons that call SelectCard, SaveCard or open the preview page. SaveCard
 * copies the row's fields onto the card and hands it to SaveFile, which bumps the version, writes
 * the file and raises the stored number when needed. Refresh and SaveFile only ever raise that
 * number, never lower it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TinyTeam.UI;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

public class ECard_Read : TTUIPage
{
    /// <summary>
    /// Parent of the generated rows; every child is destroyed on each Refresh.
    /// </summary>
    private GameObject content;
    /// <summary>
    /// Hidden row template, cloned once per listed card.
    /// </summary>
    private GameObject item;
    /// <summary>
    /// False lists only cards whose third and fourth ID segments are both "0"; true lists every
    /// card in every library.
    /// </summary>
    bool isShowAllCard = false;
    public ECard_Read() : base(UIType.Normal, UIMode.NeedBack, UICollider.Normal)
    {
        uiPath = "PrefabsEditor/CardEditor/ECard_Read";
    }

    public override void Awake(GameObject go)
    {
        #region 按钮

        transform.Find("Button1").GetComponent<Button>().onClick
            .AddListener(() =>
            {
                // Reloads from the JSON files before rebuilding, so files changed on disk show up
                // in the list.
                CardManager.Instance.ReLoadAllCardFromJsonData();
                Refresh();
                TTUIPage.ShowPage<ShowMsg>("刷新成功!");
            });
        transform.Find("Button2").GetComponent<Button>().onClick.AddListener(RoleCard);
        transform.Find("Button3").GetComponent<Button>().onClick.AddListener(MagicCard);
        transform.Find("Button4").GetComponent<Button>().onClick.AddListener(HeroCard);
        transform.Find("Button_All").GetComponent<Button>().onClick
            .AddListener(() =>
            {
                // Flips the filter and swaps the button label along with it, then rebuilds the
                // list in the new mode.
                if (isShowAllCard == true)
                {
                    transform.Find("Button_All").Find("Text").GetComponent<Text>().text = "所有卡";
                    isShowAllCard = false;
                }
                else
                {
                    transform.Find("Button_All").Find("Text").GetComponent<Text>().text = "白卡";
                    isShowAllCard = true;
                }
                Refresh();
            });

        #endregion

        // Both lookups must succeed before Refresh runs, since Refresh clones item into content.
        content = transform.Find("ListView/Viewport/Content").gameObject;
        item = transform.Find("Item").gameObject;
    }

    public void RoleCard()
    {
    }

    public void MagicCard()
    {
    }

    public void HeroCard()
    {
    }

    public override void Refresh()
    {
        // Destroy is deferred to the end of the frame, so the child count stays fixed during this
        // loop and every old row is removed.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            GameObject.Destroy(content.transform.GetChild(i).gameObject);
        }

        CardManager.Instance.Init();
        Dictionary<string, Card> dir = new Dictionary<string, Card>();
        if (isShowAllCard == true)
        {
            // Each library is merged into the accumulated dictionary, and the returned dictionary
            // replaces it.
            foreach (var item in CardManager.Instance.CardLib)
            {
                dir = DictionaryExtension.MergeDictionary2(dir, item.Value);
            }
        }
        else
        {
            foreach (var item in CardManager.Instance.CardLib)
            {
                foreach (var card in item.Value)
                {
                    // Every CID must split into at least four segments here, or indexing throws.
                    // For example, segments x, 12, 0, 0 pass the filter and x, 12, 1, 0 do not.
                    // Keys must be unique across all libraries, since Add throws on a repeat.
                    string[] str = card.Value.CID.Split(CardManager.IDSplit);
                    if (str[2] == "0" && str[3] == "0")
                    {
                        dir.Add(card.Key, card.Value);
                    } 
                }
            }
        }

        int maxNum = 0;//当前卡的最大ID
        foreach (var card in dir)
        {
            var go = GameObject.Instantiate(item, content.transform);
            go.transform.Find("InputField_1").GetComponent<InputField>().text = card.Value.CName;
            go.transform.Find("InputField_2").GetComponent<InputField>().text = card.Value.CID;
            go.transform.Find("InputField_3").GetComponent<InputField>().text = card.Value.Consume.ToString();
            // Every card needs at least one model, and the first one decides which fields are
            // filled; for a MagicCard the stat fields keep the template's text.
            var cardModle = card.Value.Modles[0];
            switch (cardModle)
            {
                case RoleCard roleCard:
                    go.transform.Find("InputField_4").GetComponent<InputField>().text = roleCard.HP.ToString();
                    go.transform.Find("InputField_5").GetComponent<InputField>().text = roleCard.Damage.ToString();
                    go.transform.Find("InputField_6").GetComponent<InputField>().text = roleCard.AttackSpeed.ToString();
                    go.transform.Find("InputField_7").GetComponent<InputField>().text = roleCard.AttackRange.ToString();
                    go.transform.Find("InputField_8").GetComponent<InputField>().text = roleCard.CritRate.ToString();
                    go.transform.Find("InputField_9").GetComponent<InputField>().text = roleCard.MoveSpeed.ToString();
                    go.transform.Find("InputField_10").GetComponent<InputField>().text = roleCard.RoleNum.ToString();
                    break;
                case MagicCard magicCard:
                    break;
            }

            // The foreach variable and go are fresh on each pass, so each row's buttons act on
            // that row's own card and row object.
            go.transform.Find("Button_1").GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectCard(card.Value);
            });
            go.transform.Find("Button_2").GetComponent<Button>().onClick
                .AddListener(() => { SaveCard(card.Value, go); });
            go.transform.Find("Button_3").GetComponent<Button>().onClick
                .AddListener(() => { TTUIPage.ShowPage<ECard_Show>(card.Value); });
            // Segment 1 of the CID must parse as an integer. For rows whose segment 1 is 7, 12 and
            // 3, maxNum ends at 12.
            if (maxNum < int.Parse(card.Value.CID.Split(CardManager.IDSplit)[1]))
            {
                maxNum = int.Parse(card.Value.CID.Split(CardManager.IDSplit)[1]);
            }
        }

        // The stored number is raised to maxNum when maxNum is larger and is never lowered, so
        // removing cards leaves it unchanged.
        string path = Application.dataPath + "/Resources" + "/Data/CardData/" + "DefaultCardData" +
                      ".json";
        if (File.Exists(path))
        {
            DefauleCardData defauleCardData =
                JsonConvert.DeserializeObject<DefauleCardData>(File.ReadAllText(path));
            //如果当前读取的最大ID大于缓存ID纠正缓存
            if (defauleCardData.ID == null || maxNum > int.Parse(defauleCardData.ID))
            {
                defauleCardData.ID = maxNum.ToString();
                File.WriteAllText(path, JsonConvert.SerializeObject(defauleCardData));
            }
        }
        else
        {
            DefauleCardData defauleCardData = new DefauleCardData();
            defauleCardData.ID = maxNum.ToString();
            // When the file is missing, it is written with maxNum, which is 0 if no rows were
            // listed. Close releases the handle opened by Create so the write can open the file
            // again.
            File.Create(path).Close();
            File.WriteAllText(path, JsonConvert.SerializeObject(defauleCardData));
        }
    }

    void SelectCard(Card card)
    {
        TTUIPage.ShowPage<ECard_Data>(card);
    }

    /// <summary>
    /// Every parse runs before SaveFile, so non-numeric text throws and nothing is written. Fields
    /// assigned before the failing one stay changed on the card object.
    /// </summary>
    void SaveCard(Card card, GameObject go)
    {
        card.CName = go.transform.Find("InputField_1").GetComponent<InputField>().text;
        // Changing the CID changes the target file name, so the card is written to a new file and
        // the file under the old CID is left in place.
        card.CID = go.transform.Find("InputField_2").GetComponent<InputField>().text;
        var cardModle = card.Modles[0];//获取第一个组件
        switch (cardModle)
        {
            case RoleCard roleCard:
                roleCard.HP = float.Parse(go.transform.Find("InputField_4").GetComponent<InputField>().text);
                roleCard.Damage = float.Parse(go.transform.Find("InputField_5").GetComponent<InputField>().text);
                roleCard.AttackSpeed = float.Parse(go.transform.Find("InputField_6").GetComponent<InputField>().text);
                roleCard.AttackRange = float.Parse(go.transform.Find("InputField_7").GetComponent<InputField>().text);
                roleCard.CritRate = float.Parse(go.transform.Find("InputField_8").GetComponent<InputField>().text);
                roleCard.MoveSpeed = float.Parse(go.transform.Find("InputField_9").GetComponent<InputField>().text);
                roleCard.RoleNum = int.Parse(go.transform.Find("InputField_10").GetComponent<InputField>().text);
                card.Modles[0] = roleCard;//保存
                card = SaveFile(card);
                // Consume is not read from the row; its field is refilled from the saved card, and
                // the name field turns green to mark the row as saved.
                go.transform.Find("InputField_3").GetComponent<InputField>().text = card.Consume.ToString();
                go.transform.Find("InputField_1").GetComponent<Image>().color = Color.green;
                break;
            case MagicCard magicCard:
                break;
        }
    }

    Card SaveFile(Card card)
    {
        // Version rises on every save, overwrites included, and it rises before serializing so the
        // file carries the new value.
        ++card.Version;
        string strResult = JsonConvert.SerializeObject(card);
        string path = Application.dataPath + "/Resources" + "/Data/CardData/" + "CardData" + "_" + card.CID +
                      ".json";
        if (File.Exists(path))
        {
            File.WriteAllText(path, strResult);
            // This message appears only when an existing file is replaced.
            TTUIPage.ShowPage<ShowMsg>("已覆盖");
        }
        else
        {
            File.Create(path).Close();
            File.WriteAllText(path, strResult);
        }

        // Segment 1 of the CID is compared numerically with the stored ID. With a stored "12", a
        // cardID of "15" rewrites the file with "15", while "9" leaves it unchanged. A missing
        // file is created holding this card's number.
        var cardID = card.CID.Split(CardManager.IDSplit)[1];
        string defaultPath = Application.dataPath + "/Resources" + "/Data/CardData/" + "DefaultCardData" +
                       ".json";
        if (File.Exists(defaultPath))
        {
            DefauleCardData defauleCardData =
                JsonConvert.DeserializeObject<DefauleCardData>(File.ReadAllText(defaultPath));
            if (defauleCardData.ID == null || int.Parse(cardID) > int.Parse(defauleCardData.ID))
            {
                defauleCardData.ID = cardID;
                File.WriteAllText(defaultPath, JsonConvert.SerializeObject(defauleCardData));
            }
        }
        else
        {
            DefauleCardData defauleCardData = new DefauleCardData();
            defauleCardData.ID = cardID;
            File.Create(defaultPath).Close();
            File.WriteAllText(defaultPath, JsonConvert.SerializeObject(defauleCardData));
        }

        Debug.Log("保存成功");
        // Returns the same instance that was passed in, now carrying its raised Version.
        return card;
    }
}
