/*
 * Runs a Unity card-collection screen with three areas: a scrolling library of owned cards
 * (CardContent), a deck panel that ShowAtkCards fills with at most eight cards, and a merge panel
 * where two identical cards are combined into one of higher quality. Every change edits the stored
 * lists GameDataManager.gameParam.cardsLib and cardsAtk, calls writeData, and then rebuilds or
 * adjusts the UI rows to match. Several handlers rely on library row i in CardContent holding the
 * card at cardsLib[i]. Start loads the data, adds starter cards if needed, wires the controls and
 * draws the first view. The isComposeClick flag switches card clicks between deck actions (deploy,
 * preview) and choosing a pair to merge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TinyTeam.UI;
using Coffee.UIEffects;

public class Page_Card : MonoBehaviour
{
    /// <summary>
    /// Parent of the library rows. Each child is a CardGrid instance holding one card object whose
    /// name is its card ID. ShowComposeCards and CardEvent_Compose index these rows in step with
    /// cardsLib.
    /// </summary>
    private Transform CardContent;
    private Transform Panel_AtkCards;
    private Transform Panel_Compose;
    private Transform Panel_ShowComposeCard;
    private Transform Button_CardCompose;
    private Toggle Toggle_Role;
    private Toggle Toggle_Magic;
    private Toggle Toggle_Hero;
    private Text Text_CardNum;
    private Text Text_Title1;

    /// <summary>
    /// True while the merge panel is shown. It is flipped only at the end of Button_ComposeClick,
    /// and card click handlers read it to choose merge or deck behaviour.
    /// </summary>
    private bool isComposeClick = false;

    /// <summary>
    /// Card whose Button_1/Button_2 options are open. lastObjGrid holds the row it came from, so
    /// the card can be closed, rescaled, have its drag turned off and be put back when another card
    /// is clicked or the mode changes.
    /// </summary>
    private GameObject lastClickObj = null;
    private Transform lastObjGrid = null;

    /// <summary>
    /// Card type shown in the library. ToggleEvent sets it, and it drives the filtering, the sort,
    /// and the test for which rows can be merged.
    /// </summary>
    private CardType CurShowType = CardType.SP;

    //-横条卡牌  合成  碎片
    void Start()
    {
        // Loads first, so the seeding check below sees the stored library.
        GameDataManager.Instance.loadData();  //从本地存储获取数据

        // Fixed child paths. Find returns null for a missing path, and the GetComponent calls
        // would then throw.
        CardContent = transform.Find("Scroll View/Viewport/Content");
        Panel_AtkCards = transform.Find("Panel_AtkCards");
        Panel_Compose = transform.Find("Panel_Compose");
        Panel_ShowComposeCard = transform.Find("Panel_ShowComposeCard");
        Button_CardCompose = transform.Find("Button_CardCompose");
        Toggle_Role = transform.Find("TogglePanel/Toggle_Role").GetComponent<Toggle>();
        Toggle_Magic = transform.Find("TogglePanel/Toggle_Magic").GetComponent<Toggle>();
        Toggle_Hero = transform.Find("TogglePanel/Toggle_Hero").GetComponent<Toggle>();
        Text_CardNum = transform.Find("Text_CardNum").GetComponent<Text>();
        Text_Title1 = transform.Find("Text_Title1").GetComponent<Text>();

        Button_CardCompose.GetComponent<Button>().onClick.AddListener(Button_ComposeClick);
        // Each lambda passes its own toggle's GameObject so ToggleEvent can switch on the object's
        // name.
        Toggle_Role.onValueChanged.AddListener((b) => { ToggleEvent(Toggle_Role.gameObject, b); });
        Toggle_Magic.onValueChanged.AddListener((b) => { ToggleEvent(Toggle_Magic.gameObject, b); });
        Toggle_Hero.onValueChanged.AddListener((b) => { ToggleEvent(Toggle_Hero.gameObject, b); });

        if (GameDataManager.gameParam.cardsLib.Count == 0)    //本地数据只有在动卡牌时才有效，所以首次进入主城只要库存没卡牌就给一部分初始卡牌
        {
            // Card groups are built with Init only when none are loaded yet. The starter library
            // is then taken from group "00000".
            if (CardManager.Instance.CardGroupLib.Count == 0)
            {
                CardManager.Instance.Init();
            }
            if (CardManager.Instance.CardGroupLib.ContainsKey("00000"))
            {
                GameDataManager.gameParam.cardsLib = CardManager.Instance.CardGroupLib["00000"].CIDList;
            }
            else
            {
                Debug.LogError("玩家初始卡牌未找到");
            }
        }

        // Opens in deck mode. The merge panel, its two action buttons and the comparison panel
        // start hidden.
        Panel_Compose.gameObject.SetActive(false);
        Panel_AtkCards.gameObject.SetActive(true);
        Panel_ShowComposeCard.gameObject.SetActive(false);
        Panel_Compose.Find("Button1").gameObject.SetActive(false);
        Panel_Compose.Find("Button2").gameObject.SetActive(false);
        // Called directly so the Role library is drawn even if the toggle's own value-changed
        // event does not fire at start.
        ToggleEvent(Toggle_Role.gameObject, true);
        ShowAtkCards(CardManager.Instance.GetCards(GameDataManager.gameParam.cardsAtk));
    }

    //筛选类型
    private void ToggleEvent(GameObject target, bool b)
    {
        // Turning a toggle off breaks out of the switch without changing the type, so the current
        // type is redrawn. Turning on the type already shown returns before any redraw. An
        // unrecognised name falls back to Role.
        switch (target.name)
        {
            case "Toggle_Role":
                if (!b) break;
                if (CurShowType == CardType.Role) return;
                CurShowType = CardType.Role;
                break;
            case "Toggle_Magic":
                if (!b) break;
                if (CurShowType == CardType.Magic) return;
                CurShowType = CardType.Magic;
                break;
            case "Toggle_Hero":
                if (!b) break;
                if (CurShowType == CardType.Hero) return;
                CurShowType = CardType.Hero;
                break;
            default:
                CurShowType = CardType.Role;
                break;
        }

        // The sort uses the type about to be shown, so row i of the list is cardsLib[i].
        CardManager.Instance.Sort(GameDataManager.gameParam.cardsLib, CurShowType);
        // Stores the new order, which later handlers read back by row index.
        GameDataManager.Instance.writeData();

        List<Card> allCards = CardManager.Instance.GetCards(GameDataManager.gameParam.cardsLib);

        // In merge mode, the three merge slots are emptied and the library is rebuilt by
        // ShowComposeCards, which sorts again and marks which rows can be merged.
        if (isComposeClick)
        {
            for (int i = 1; i <= 3; i++)
            {
                if (Panel_Compose.Find("ComposeGrid_" + i).childCount > 0)
                {
                    // Destroy only takes effect at the end of the frame, so the slot still counts
                    // this child until then.
                    Destroy(Panel_Compose.Find("ComposeGrid_" + i).GetChild(0).gameObject);
                }
            }
            ShowComposeCards();
        }
        else
        {
            // Deck mode shows only cards of the chosen type.
            List<Card> cards = CardManager.Instance.GetCardsByType(allCards, CurShowType);

            //标题
            int allCount = 0, curCount = 0;
            if (allCards != null)
                allCount = allCards.Count;
            if (cards != null)
                curCount = cards.Count;
            // The counts are the shown type over the whole library. Example: 3 Role cards in a
            // 10-card library read "（3/10）".
            Text_CardNum.text = "我的牌库（" + curCount + "/" + allCount + "）";

            ShowCards(cards);
        }
    }

    //合成卡牌按钮（同时切换到上阵卡牌）
    private void Button_ComposeClick()
    {
        Button_CardCompose.GetComponent<Button>().interactable = false;

        // The panels follow the old flag value, since it is flipped at the end. From deck mode the
        // merge panel opens and the deck hides, and the other way round.
        Panel_AtkCards.gameObject.SetActive(isComposeClick);
        Panel_Compose.gameObject.SetActive(!isComposeClick);
        // Closes any card left open with its options, using the same steps as the Button_Op
        // handler, and returns it to the row it came from.
        if (lastClickObj != null)
        {
            lastClickObj.transform.Find("Button_1").gameObject.SetActive(false);
            lastClickObj.transform.Find("Button_2").gameObject.SetActive(false);
            lastClickObj.transform.localScale = Vector3.one * 1f;
            if (lastClickObj.GetComponent<CardUIDrag_Package>() != null)
                lastClickObj.GetComponent<CardUIDrag_Package>().enabled = false;
            lastClickObj.transform.Find("Button_Op").gameObject.SetActive(true);
            lastClickObj.transform.SetParent(lastObjGrid);
        }

        //清空合成区
        if (!isComposeClick)  //删除卡牌
        {
            // Entering merge mode: every child of all three merge slots is destroyed. Iterating by
            // index works because Destroy is deferred, so childCount does not drop during the
            // loop.
            for (int i = 1; i <= 3; i++)
            {
                for (int j = 0; j < Panel_Compose.Find("ComposeGrid_" + i).childCount; j++)
                {
                    Destroy(Panel_Compose.Find("ComposeGrid_" + i).GetChild(j).gameObject);
                }
            }
            Button_CardCompose.transform.Find("Text").GetComponent<Text>().text = "出战卡组";

            ShowComposeCards();
        }
        else  //删除卡牌
        {
            // Leaving merge mode: only slots 1 and 2 are checked. A card parked there becomes a
            // new library row at the top. CardEvent_Compose moved the pair to the front of
            // cardsLib, so top rows match the data again.
            for (int i = 1; i <= 2; i++)
            {
                if (Panel_Compose.Find("ComposeGrid_" + i).childCount > 0)
                {
                    Transform composeSlot = Panel_Compose.Find("ComposeGrid_" + i).GetChild(0);
                    // The slot card's name is its card ID. A new row is built from it, and the old
                    // slot card is destroyed.
                    GameObject obj = (Instantiate(Resources.Load("Prefabs/UI/Cards/CardGrid") as GameObject, CardContent));
                    obj.name = "Card_Grid";
                    CreateCard_Pkg(CardManager.Instance.GetCard(composeSlot.name), obj.transform).transform.parent.SetAsFirstSibling();

                    Destroy(composeSlot.gameObject);
                }
            }
            // Removes the dimming that ShowComposeCards put on rows that cannot be merged.
            ResetCardsAlpha();
            Button_CardCompose.transform.Find("Text").GetComponent<Text>().text = "卡牌合成";
        }

        isComposeClick = !isComposeClick;
        Button_CardCompose.GetComponent<Button>().interactable = true;
    }

    //卡片底层事件---生成卡组
    private void ShowCards(List<Card> cards)
    {
        // Clears the old rows. Destroy is deferred, so the index loop reaches every child.
        for (int i = 0; i < CardContent.transform.childCount; i++)
        {
            Destroy(CardContent.transform.GetChild(i).gameObject);
        }

        // A null list leaves the library empty.
        if (cards == null)
            return;

        for (int i = 0; i < cards.Count; i++)
        {
            // Each card gets its own CardGrid row, in list order. The card object inside is built
            // by CreateCard_Pkg.
            GameObject obj = (Instantiate(Resources.Load("Prefabs/UI/Cards/CardGrid") as GameObject, CardContent));
            obj.name = "Card_Grid";
            CreateCard_Pkg(cards[i], obj.transform);
        }
    }

    //卡片合成半透明特效---清空+生成
    private void ShowComposeCards()
    {
        // A pair picked earlier is dropped from the merge slots, so its buttons go too.
        Panel_Compose.Find("Button1").gameObject.SetActive(false);
        Panel_Compose.Find("Button1").GetComponent<Button>().onClick.RemoveAllListeners();
        Panel_Compose.Find("Button2").gameObject.SetActive(false);
        Panel_Compose.Find("Button2").GetComponent<Button>().onClick.RemoveAllListeners();
        // Clears the library before it is rebuilt from the rearranged list below.
        for (int k = 0; k < CardContent.transform.childCount; k++)
        {
            Destroy(CardContent.transform.GetChild(k).gameObject);
        }
        CardManager.Instance.Sort(GameDataManager.gameParam.cardsLib, CurShowType);
        GameDataManager.Instance.writeData();

        // The loop below edits this list in place, and the result is stored back and written
        // afterwards.
        List<string> cardsLib =  GameDataManager.gameParam.cardsLib;
        int i = 0, cantComNum = 0;
        string cursor = "";
        // Moves every ID of the shown type that has at least one duplicate to the front. cardsLib
        // must already be sorted so that equal IDs are next to each other. Example: [A,B,B,C]
        // becomes [B,B,A,C] with cantComNum 2. [A,A,A] stays the same order, but the third A is
        // counted through cursor, so cantComNum is 3.
        while (i < cardsLib.Count)  //将可合成卡牌排前头
        {
            // Only a pair of the shown type starts a group. The cursor branch then catches further
            // copies of the same ID.
            if (i <= cardsLib.Count - 2 && cardsLib[i] == cardsLib[i + 1] && CardManager.Instance.GetCardIDInfo(cardsLib[i], CardManager.CardIDType.Type) == (int)CurShowType)  //两张一样的牌
            {
                cursor = cardsLib[i];
                cardsLib.RemoveAt(i);
                cardsLib.RemoveAt(i);
                cardsLib.Insert(0, cursor);
                cardsLib.Insert(0, cursor);
                // After two removals at i and two inserts at the front, the entries that were
                // before i have shifted right by two. The first unexamined entry is therefore at i
                // + 2.
                i += 2;
                cantComNum += 2;
            }
            else if(cursor == cardsLib[i])   //一边弄好的牌
            {
                cardsLib.RemoveAt(i);
                cardsLib.Insert(0, cursor);
                // One removal at i and one insert at the front shift earlier entries by one, so i
                // + 1 is next.
                i++;
                cantComNum++;
            }
            else                            //没弄好的牌
            {
                i++;
            }
        }

        GameDataManager.gameParam.cardsLib = cardsLib;
        GameDataManager.Instance.writeData();
        // Built from cardsLib, so cards[i] matches cardsLib[i] and row i.
        List<Card> cards = CardManager.Instance.GetCards(GameDataManager.gameParam.cardsLib);
        int curNum = 0;
        for (i = 0; i < cardsLib.Count; i++)    //正式生成
        {
            // Drawing stops at the first card of another type, so only the leading run of the
            // shown type becomes rows.
            if (cards[i].CType != CurShowType) break;
            GameObject obj = (Instantiate(Resources.Load("Prefabs/UI/Cards/CardGrid") as GameObject, CardContent));
            obj.name = "Card_Grid";
            Transform card_pkg = CreateCard_Pkg(cards[i], obj.transform).transform;
            // The first cantComNum rows are the mergeable ones: a clear overlay and a clickable
            // button. Later rows get a black overlay at 0.8 alpha and a disabled button. Example:
            // [B,B,A,C] with cantComNum 2 leaves A dimmed.
            if (i < cantComNum)
            {
                card_pkg.Find("Button_Op").GetComponent<Image>().color = new Color(0, 0, 0, 0);
                card_pkg.Find("Button_Op").GetComponent<Button>().interactable = true;
            }
            else
            {
                card_pkg.Find("Button_Op").GetComponent<Button>().interactable = false;
                card_pkg.Find("Button_Op").GetComponent<Image>().color = new Color(0, 0, 0, 0.8f);
            }
            curNum++;
        }
    }

    //出战卡牌事件---生成出战卡
    private void ShowAtkCards(List<Card> cards)
    {
        // Empties each deck slot but keeps the slots themselves, so the slot index stays valid for
        // CreateCard_Atk.
        for (int i = 0; i < Panel_AtkCards.transform.childCount; i++)
        {
            for (int j = 0; j < Panel_AtkCards.transform.GetChild(i).childCount; j++)
            {
                Destroy(Panel_AtkCards.transform.GetChild(i).GetChild(j).gameObject);
            }
        }

        if (cards == null)
            return;

        // left is the deck slot that receives the next card.
        int left = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            // A list of more than eight cards logs an error on the first pass and returns before
            // any card is placed. The slots are already cleared at that point.
            if (cards.Count > 8 || left >= 8)  { Debug.LogError("出战卡组溢出:" + cards.Count); return;}

            CreateCard_Atk(cards[i], left);
            left++;
        }
    }

    //---生成CardObj---
    private GameObject CreateCardObj(Card card, Transform root)
    {
        // All small card objects come from CreateMinCardObj. The object's name is used everywhere
        // below as its card ID.
        return CardManager.Instance.CreateMinCardObj(card, root);
    }

    //上阵牌生成事件
    private void CreateCard_Atk(Card card, int index)
    {
        // index is the deck slot, and its position in cardsAtk.
        Transform objGrid = Panel_AtkCards.transform.GetChild(index);
        GameObject obj = CreateCardObj(card, objGrid.transform);
        obj.transform.Find("Button_Op").gameObject.SetActive(true);
        // While cardsGame has entries, deck cards are locked: the take-off button is hidden and
        // Lock_bg is shown.
        if (GameDataManager.gameParam.cardsGame.Count > 0)
        {
            obj.transform.Find("Button_Op").gameObject.SetActive(false);
            obj.transform.Find("Lock_bg").gameObject.SetActive(true);
        }
        // Taking a card off puts its ID at the front of cardsLib, removes it from cardsAtk at the
        // captured index, and adds a matching row at the top of the library. Example: deck
        // [A,B,C], clicking B gives cardsAtk [A,C].
        obj.transform.Find("Button_Op").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameDataManager.gameParam.cardsLib.Insert(0, obj.name);
            GameDataManager.gameParam.cardsAtk.RemoveAt(index);
            GameDataManager.Instance.writeData();

            Card newCard = CardManager.Instance.GetCard(obj.name);
            if (newCard != null)
            {
                GameObject pkg = GameObject.Instantiate(Resources.Load("Prefabs/UI/Cards/CardGrid") as GameObject, CardContent);
                pkg.name = "Card_Grid";
                GameObject objPkg = CreateCard_Pkg(newCard, pkg.transform);
                if (objPkg != null)
                    objPkg.transform.parent.SetAsFirstSibling();
            }
            else
            {
                Debug.Log("卸下失败");
            }

            // Redrawing the whole deck moves later cards left and recaptures every slot index,
            // which keeps the captured index valid for the next click.
            ShowAtkCards(CardManager.Instance.GetCards(GameDataManager.gameParam.cardsAtk));
        });
        // Looping shine effect with a 0.5 second pause between passes.
        UIShiny ui = obj.AddComponent<UIShiny>();
        ui.effectPlayer.play = true;
        ui.effectPlayer.loop = true;
        ui.effectPlayer.loopDelay = 0.5f;
    }

    //卡库的卡片生成
    private GameObject CreateCard_Pkg(Card card, Transform root)
    {
        // root is the library row. All the listeners below capture obj and root.
        GameObject obj = CreateCardObj(card, root.transform);

        // Button_Op
        obj.transform.Find("Button_Op").gameObject.SetActive(true);
        obj.transform.Find("Button_Op").GetComponent<Button>().onClick.AddListener(() =>
        {
            // In merge mode a click picks the card for merging. The option buttons are not
            // toggled.
            if (isComposeClick)  //合成区生成卡牌
            {
                obj.transform.Find("Button_1").Find("Text").GetComponent<Text>().text = "合成";
                CardEvent_Compose(obj, root);
                return;
            }

            obj.transform.Find("Button_1").Find("Text").GetComponent<Text>().text = "出战";
            // Toggles both option buttons, so a second click on the same card closes them.
            obj.transform.Find("Button_1").gameObject.SetActive(!obj.transform.Find("Button_1").gameObject.activeSelf);
            obj.transform.Find("Button_2").gameObject.SetActive(!obj.transform.Find("Button_2").gameObject.activeSelf);

            // Opening a different card closes the previous one. That card may have been lifted
            // onto the page by the full-deck drag path, so it is put back into its saved row.
            if (lastClickObj != null && lastClickObj != obj)
            {
                lastClickObj.transform.Find("Button_1").gameObject.SetActive(false);
                lastClickObj.transform.Find("Button_2").gameObject.SetActive(false);
                lastClickObj.transform.localScale = Vector3.one * 1f;
                if(lastClickObj.GetComponent<CardUIDrag_Package>() != null)
                    lastClickObj.GetComponent<CardUIDrag_Package>().enabled = false;
                lastClickObj.transform.Find("Button_Op").gameObject.SetActive(true);
                lastClickObj.transform.SetParent(lastObjGrid);
            }
            lastClickObj = obj;
            lastObjGrid = obj.transform.parent;

            // While cardsGame has entries, only the preview option stays available.
            if (GameDataManager.gameParam.cardsGame.Count > 0)
            {
                obj.transform.Find("Button_1").gameObject.SetActive(false);
            }
        });

        // Button_1
        obj.transform.Find("Button_1").GetComponent<Button>().onClick.AddListener(() =>
        {
            // All buttons are hidden for the deploy. While cardsGame has entries, only Button_Op
            // comes back and nothing is deployed.
            obj.transform.Find("Button_Op").gameObject.SetActive(false);
            obj.transform.Find("Button_1").gameObject.SetActive(false);
            obj.transform.Find("Button_2").gameObject.SetActive(false);
            if (GameDataManager.gameParam.cardsGame.Count > 0)
            {
                obj.transform.Find("Button_Op").gameObject.SetActive(true);
            }
            else if (!isComposeClick)
            {
                CardEvent_Atk(obj, root);
            }
        });

        //大图预览按钮
        obj.transform.Find("Button_2").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The large preview is built on the page. It gets quality + 1 stars, cloned from the
            // Star_Image0 template into ContentStar. Example: quality 2 shows 3 stars.
            GameObject cardBig = CreateBigCard(obj.name, false);
            GameObject objStar = cardBig.transform.Find("Star_Image0").gameObject;
            for (int i = 0; i < CardManager.Instance.GetCardIDInfo(obj.name, CardManager.CardIDType.Quality) + 1; i++)
            {
                Instantiate(objStar, cardBig.transform.Find("ContentStar")).SetActive(true);
            }

            cardBig.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Closing the preview destroys it.
                Destroy(cardBig.gameObject);
            });
        });

        return obj;
    }

    private GameObject CreateBigCard(string cid, bool isAni)
    {
        return CardManager.Instance.CreateBigCardObj(cid, transform, isAni, true).gameObject;
    }

    //卡合成事件（右）
    private void CreateComposeCardObj(string cid, Transform root, Transform oldRoot)
    {
        // The slot's position in page-local coordinates is its own local position plus its
        // parent's, assuming the slot sits one level below a direct child of the page.
        Vector3 endPos = root.parent.localPosition + root.localPosition;
        // The row's card is replaced by a fresh one. The new card is moved onto the page so it can
        // fly across panels for 0.2 seconds. Then the row is destroyed and the card is parked in
        // the slot with its button shown.
        Destroy(oldRoot.transform.GetChild(0).gameObject);
        GameObject composeCard = CreateCardObj(CardManager.Instance.GetCard(cid), oldRoot.transform);
        composeCard.transform.SetParent(transform);
        composeCard.transform.DOLocalMove(endPos, 0.2f).OnComplete(() =>
        {
            Destroy(oldRoot.gameObject);
            composeCard.transform.SetParent(root);
            composeCard.transform.Find("Button_Op").gameObject.SetActive(true);
        }).SetEase(Ease.InCirc);
        // Clicking a parked card undoes the pick. Two rows with its ID go back to the top of the
        // library, where the pair already sits in cardsLib. All three slots are cleared, and the
        // listeners on the merge and comparison buttons are removed.
        composeCard.transform.Find("Button_Op").GetComponent<Button>().onClick.AddListener(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                GameObject obj = (Instantiate(Resources.Load("Prefabs/UI/Cards/CardGrid") as GameObject, CardContent));
                obj.name = "Card_Grid";
                CreateCard_Pkg(CardManager.Instance.GetCard(composeCard.name), obj.transform).transform.parent.SetAsFirstSibling();
            }
            for (int i = 1; i <= 3; i++)
            {
                Destroy(Panel_Compose.Find("ComposeGrid_" + i).GetChild(0).gameObject);
            }
            Panel_Compose.Find("Button1").gameObject.SetActive(false);
            Panel_Compose.Find("Button1").GetComponent<Button>().onClick.RemoveAllListeners();
            Panel_Compose.Find("Button2").gameObject.SetActive(false);
            Panel_Compose.Find("Button2").GetComponent<Button>().onClick.RemoveAllListeners();
            Panel_ShowComposeCard.Find("Button2").GetComponent<Button>().onClick.RemoveAllListeners();
        });
    }

    //卡合成外观
    private void CardEvent_Compose(GameObject obj, Transform root)
    {
        // Quality 3 or above cannot be raised. The card's button comes back and a message is
        // shown.
        if (CardManager.Instance.GetCardIDInfo(obj.name, CardManager.CardIDType.Quality) >= 3)
        {
            obj.transform.Find("Button_Op").gameObject.SetActive(true);
            TTUIPage.ShowPage<ShowMsg>("已经是最高品质");
            return;
        }

        //选择两张能合成的卡（src在左边，目的在右边）
        if (Panel_Compose.Find("ComposeGrid_1").childCount == 0 && !Panel_Compose.Find("Button1").gameObject.activeSelf)
        {
            // The row index equals the card's index in cardsLib, because rows are drawn from
            // cardsLib in order. The partner to the right is checked first, then the one to the
            // left.
            int pos = obj.transform.parent.GetSiblingIndex();       //卡在表里的位置，上一张卡（左）为优先合成对象
            List<string> cardsLib = GameDataManager.gameParam.cardsLib;

            Transform srcCardOpRoot;
            Transform desCardOpRoot;
            // Example: cardsLib [B,B,A]. Clicking row 0 matches right, so rows 0 and 1 become
            // source and target. Clicking row 1 finds A on the right and matches left, so the rows
            // are 1 and 0. Either way B,B moves to the front of cardsLib.
            if (pos < cardsLib.Count - 1 && cardsLib[pos] == cardsLib[pos + 1])//右
            {
                string tmp = cardsLib[pos];
                cardsLib.RemoveAt(pos);
                cardsLib.RemoveAt(pos);
                cardsLib.Insert(0, tmp);
                cardsLib.Insert(0, tmp);
                srcCardOpRoot = CardContent.GetChild(pos);
                desCardOpRoot = CardContent.GetChild(pos + 1);
            }
            else if (pos > 0 && cardsLib[pos] == cardsLib[pos - 1]) //左
            {
                string tmp = cardsLib[pos];
                cardsLib.RemoveAt(pos - 1);
                cardsLib.RemoveAt(pos - 1);
                cardsLib.Insert(0, tmp);
                cardsLib.Insert(0, tmp);
                srcCardOpRoot = CardContent.GetChild(pos);
                desCardOpRoot = CardContent.GetChild(pos - 1);
            }
            else
            {
                Debug.LogError("错误的合成牌");
                return;
            }
            GameDataManager.gameParam.cardsLib = cardsLib;
            GameDataManager.Instance.writeData();
            // The merged ID is the source card's ID with Quality raised by one. Example: quality 1
            // becomes quality 2.
            string composeCardID = srcCardOpRoot.GetChild(0).name;
            Dictionary<CardManager.CardIDType, int> oldCardIDInfo = CardManager.Instance.GetCardIDInfo(composeCardID);
            oldCardIDInfo[CardManager.CardIDType.Quality] += 1;                  //堆品质
            string newCardID = CardManager.Instance.ComposeCardID(oldCardIDInfo);
            Debug.Log(composeCardID + " ---> " + newCardID);
            // Button1 opens the side-by-side comparison. Button2, labelled "100", performs the
            // merge through ComposeNewCard.
            Panel_Compose.Find("Button1").gameObject.SetActive(true);
            Panel_Compose.Find("Button1").GetComponent<Button>().onClick.AddListener(() => 
            {
                ShowNewCardPanel(composeCardID, newCardID);
            });
            Panel_Compose.Find("Button2").gameObject.SetActive(true);
            Panel_Compose.Find("Button2").Find("Text").GetComponent<Text>().text = "100";
            Panel_Compose.Find("Button2").GetComponent<Button>().onClick.AddListener(() =>
            {
                ComposeNewCard(composeCardID, newCardID);
            });

            // The merge slots accept a new pair only while slot 1 is empty and no pair is picked
            // (Button1 shows from the pick on, while the pair still flies), so a second pick is
            // refused below.
            CreateComposeCardObj(obj.name, Panel_Compose.Find("ComposeGrid_" + 1), srcCardOpRoot);
            CreateComposeCardObj(obj.name, Panel_Compose.Find("ComposeGrid_" + 2), desCardOpRoot);

            // Slot 3 previews the merged card if its ID maps to a card. Tapping the preview opens
            // a large view and hides the tap button until that view is closed.
            Card newCard = CardManager.Instance.GetCard(newCardID);
            if (newCard != null)
            {
                GameObject card_c3 = CreateCardObj(newCard, Panel_Compose.Find("ComposeGrid_" + 3));
                card_c3.transform.Find("Button_Op").gameObject.SetActive(true);
                card_c3.transform.Find("Button_Op").GetComponent<Button>().onClick.AddListener(() =>
                {
                    card_c3.transform.Find("Button_Op").gameObject.SetActive(false);
                    GameObject bigCard_c3 = CreateBigCard(card_c3.name, false);
                    bigCard_c3.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        card_c3.transform.Find("Button_Op").gameObject.SetActive(true);
                        Destroy(bigCard_c3.gameObject);
                    });
                });
                UIShiny ui = card_c3.AddComponent<UIShiny>();
                ui.effectPlayer.play = true;
                ui.effectPlayer.loop = true;
                ui.effectPlayer.loopDelay = 0.5f;
            }
        }
        else
        {
            // A pair is already picked or still flying. It must be removed from the slots before
            // another pick.
            Debug.Log("已选有卡牌，若要切换请先卸下");
            TTUIPage.ShowPage<ShowMsg>("请先卸载卡牌");
        }
    }

    //卡获得外观
    private void CardEvent_Atk(GameObject obj, Transform root)
    {
        // A result of -1 means every slot is occupied or reserved, and the full-deck branch runs
        // instead.
        int gridIndex = GetAtkGridIndex();
        Transform atkGrid = gridIndex >= 0 ? Panel_AtkCards.transform.GetChild(gridIndex) : null;
        if (atkGrid != null)
        {
            Card cd = CardManager.Instance.GetCard(obj.name);
            if (cd != null)   //数据库有这张牌
            {
                // The data changes before the animation. The ID is appended to cardsAtk, which
                // makes GetAtkGridIndex treat this slot as taken while the card flies. The ID is
                // then removed from cardsLib at the row index, relying on row i matching
                // cardsLib[i].
                GameDataManager.gameParam.cardsAtk.Add(obj.name);
                GameDataManager.gameParam.cardsLib.RemoveAt(obj.transform.parent.GetSiblingIndex());
                GameDataManager.Instance.writeData();
                // Stops any tween still running on this card before starting the flight.
                obj.transform.DOKill();     //邪道解决移动动画bug
                GameObject oldParent = obj.transform.parent.gameObject;
                obj.transform.SetParent(transform);
                // Flies to the slot's position in page space, computed the same way as in
                // CreateComposeCardObj. After 0.3 seconds the real deck card is built in the slot,
                // and the flying card and its old row are destroyed.
                obj.transform.DOLocalMove(atkGrid.localPosition + atkGrid.parent.localPosition, 0.3f).OnComplete(() =>
                {
                    CreateCard_Atk(cd, gridIndex);
                    Destroy(obj.gameObject);
                    Destroy(oldParent.gameObject);
                }).SetEase(Ease.InCirc);
            }
            else
                Debug.Log("卡酷没此牌，出战失败");
        }
        else   //上阵栏已满
        {
            // Deck full: the card is lifted onto the page at 1.15 scale and can be dragged onto a
            // deck card to swap places. The drag handler is attached once and only re-enabled on
            // later attempts.
            Vector3 pos = obj.transform.localPosition;
            Transform objGrid = obj.transform.parent;
            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.one * 1.15f;

            if (obj.GetComponent<CardUIDrag_Package>() != null)
            {
                obj.GetComponent<CardUIDrag_Package>().enabled = true;
            }
            else
            {
                obj.AddComponent<CardUIDrag_Package>();
                obj.GetComponent<CardUIDrag_Package>().OnEndDragEvent += (target,e) =>   //drag代码
                {
                    GameObject target_obj = target as GameObject;

                    // The dropped-on object's parent is taken as a deck card, whose name is its
                    // ID. That card's parent must be named Grid_Atk for a swap to happen.
                    Transform objEndGrid = target_obj != null ? target_obj.transform.parent : null;
                    if (objEndGrid != null && objEndGrid.parent.name == "Grid_Atk")     //下一个结束点是出战区
                    {
                        Debug.Log("卡牌互换");
                        // The slot's sibling index selects the cardsAtk entry. The dragged card's
                        // row index selects the cardsLib entry that receives the deck card's ID.
                        int index = objEndGrid.parent.GetSiblingIndex();
                        GameDataManager.gameParam.cardsAtk[index] = obj.name;                              //互换数据
                        GameDataManager.gameParam.cardsLib[objGrid.GetSiblingIndex()] = objEndGrid.name;
                        GameDataManager.Instance.writeData();

                        // The deck card and the library card are rebuilt from the swapped data, in
                        // the slot and in the original row. Then the dragged card and the old deck
                        // card are destroyed.
                        CreateCard_Atk(CardManager.Instance.GetCard(GameDataManager.gameParam.cardsAtk[index]), index);        //重生成卡牌
                        CreateCard_Pkg(CardManager.Instance.GetCard(GameDataManager.gameParam.cardsLib[objGrid.GetSiblingIndex()]), root.transform);

                        Destroy(obj.gameObject);
                        Destroy(objEndGrid.gameObject);
                    }
                    else
                    {
                        // Any other drop puts the card back into its row at its old position and
                        // scale, with drag turned off.
                        obj.transform.SetParent(root.transform);
                        obj.transform.localPosition = pos;
                        obj.transform.localScale = Vector3.one;
                        obj.transform.Find("Button_Op").gameObject.SetActive(true);
                        obj.GetComponent<CardUIDrag_Package>().enabled = false;
                    }
                };
            }
        }
    }

    //Panel_ShowComposeCard的控制（合成选卡面板）
    private void ShowNewCardPanel(string oldCID, string newCID)
    {
        // CardBig1 shows the current card and CardBig2 shows the merged result.
        CardManager.Instance.SetBigCardShowData(CardManager.Instance.GetCard(oldCID), Panel_ShowComposeCard.Find("CardBig1"));
        CardManager.Instance.SetBigCardShowData(CardManager.Instance.GetCard(newCID), Panel_ShowComposeCard.Find("CardBig2"));
        Panel_ShowComposeCard.gameObject.SetActive(true);
        Panel_ShowComposeCard.Find("Button2").GetComponent<Button>().onClick.AddListener(() =>
        {
            Panel_ShowComposeCard.gameObject.SetActive(false);
            // The close button removes its own listener, so opening the panel again does not stack
            // handlers.
            Panel_ShowComposeCard.Find("Button2").GetComponent<Button>().onClick.RemoveAllListeners();
        });
    }

    //卡牌合成大图（新卡片选择界面）
    private void ComposeNewCard(string oldCID, string newCID)
    {
        Debug.Log("合成卡牌-大");
        // The old quality is read here for the star count below.
        Dictionary<CardManager.CardIDType, int> oldCardIDInfo = CardManager.Instance.GetCardIDInfo(oldCID);

        // The merge buttons are hidden and cleared, so the same pair cannot be merged twice.
        Panel_Compose.Find("Button1").gameObject.SetActive(false);
        Panel_Compose.Find("Button1").GetComponent<Button>().onClick.RemoveAllListeners();
        Panel_Compose.Find("Button2").gameObject.SetActive(false);
        Panel_Compose.Find("Button2").GetComponent<Button>().onClick.RemoveAllListeners();

        // CardEvent_Compose put the pair at cardsLib[0] and [1]. Both are replaced by the new ID
        // at the front. Example: [B,B,A] becomes [B',A].
        GameDataManager.gameParam.cardsLib.RemoveAt(0);
        GameDataManager.gameParam.cardsLib.RemoveAt(0);
        GameDataManager.gameParam.cardsLib.Insert(0, newCID);
        GameDataManager.Instance.writeData();

        GameObject cardBig = CreateBigCard(newCID, true);
        GameObject objStar = cardBig.transform.Find("Star_Image0").gameObject;
        // Stars come from the new quality plus one, the same rule as the preview. Example: merging
        // quality-1 cards shows 3 stars.
        for (int i = 0; i < oldCardIDInfo[CardManager.CardIDType.Quality]+ 2; i++)
        {
            Instantiate(objStar, cardBig.transform.Find("ContentStar")).SetActive(true);
        }
        // The mask and close button are shown with the animated large card.
        cardBig.transform.Find("Mask").gameObject.SetActive(true);
        cardBig.transform.Find("Button").gameObject.SetActive(true);
        cardBig.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Closing empties all three merge slots.
            for (int i = 1; i <= 3; i++)
            {
                if (Panel_Compose.Find("ComposeGrid_" + i).childCount > 0)
                {
                    Destroy(Panel_Compose.Find("ComposeGrid_" + i).GetChild(0).gameObject);
                }
            }

            cardBig.transform.Find("Mask").gameObject.SetActive(false);
            // A temporary empty row is added to the library while the large card shrinks to 0.35
            // scale over 0.4 seconds. ShowComposeCards then rebuilds every row, which removes it,
            // and the large card is destroyed.
            GameObject pkg = GameObject.Instantiate(Resources.Load("Prefabs/UI/Cards/CardGrid") as GameObject, CardContent);  //小的pkg
            pkg.name = "Card_Grid";
            cardBig.transform.DOScale(Vector3.one * 0.35f, 0.4f).OnComplete(() =>
            {
                ShowComposeCards();
                Destroy(cardBig.gameObject);
            });
            if (cardBig.transform.Find("AnimationNode") != null)
            {
                cardBig.transform.Find("AnimationNode").gameObject.SetActive(false);
            }
        });
    }

    //出战卡组首位置位
    int GetAtkGridIndex()
    {
        // Returns the first empty deck slot, or -1 when all are occupied. It relies on destroyed
        // cards already being gone. A slot below cardsAtk's count is taken by a card still flying
        // into it.
        Transform root = Panel_AtkCards;
        for (int i = 0; i < root.transform.childCount; i++)
        {
            // Example: cardsAtk has 3 entries and slots 0 to 2 are filled, so slot 3 is returned
            // if it has no child. An empty slot below the count is skipped.
            if (root.transform.GetChild(i).childCount == 0 && i >= GameDataManager.gameParam.cardsAtk.Count)
                return i;
        }

        return -1;
    }

    //重置整个卡组分级
    void ResetCardsAlpha()
    {
        for (int i = 0; i < CardContent.childCount; i++)
        {
            // Each row's first child is its card object. Its overlay is cleared and its button
            // re-enabled, undoing the dimming from ShowComposeCards.
            Transform objPGrid = CardContent.GetChild(i).GetChild(0);
            objPGrid.Find("Button_Op").GetComponent<Image>().color = new Color(0, 0, 0, 0);
            objPGrid.Find("Button_Op").GetComponent<Button>().interactable = true;
        }
    }
}
