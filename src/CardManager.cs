/*
 * Keeps every card definition found in bundled JSON text assets, grouped by card type and keyed by
 * card ID, plus every card group keyed by its ID. Init loads player data, then cards, then groups,
 * and runs only once. The ReLoad methods clear one library and read it again. Lookups parse the
 * dash-separated card ID, the big and small card builders instantiate prefabs from Resources and
 * fill them from a Card, and Sort reorders a list of card IDs in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#region 卡牌管理
public class CardManager : Singleton<CardManager>
{
    /// <summary>
    /// Separator for the four ID segments; ComposeCardID writes a literal '-', so changing this
    /// alone makes composed IDs unparsable.
    /// </summary>
    public static char IDSplit = '-';
    /// <summary>
    /// Values double as segment indexes into a split card ID: Type is 0, ID 1, Quality 2, Star 3.
    /// </summary>
    public enum CardIDType
    {
        Type,ID, Quality,Star
    }
        
    /// <summary>
    /// The outer key is the card's CType and the inner key is the full card ID. GetCard(string)
    /// picks the outer key from the ID's first segment, so a card is only found when its JSON CType
    /// matches that segment.
    /// </summary>
    private Dictionary<CardType, Dictionary<string, Card>> _cardLib = new Dictionary<CardType, Dictionary<string, Card>>();
    private Dictionary<string, CardGroup>  _cardGroupLib = new Dictionary<string, CardGroup>();
    public Dictionary<CardType, Dictionary<string, Card>> CardLib => _cardLib;
    public Dictionary<string, CardGroup> CardGroupLib => _cardGroupLib;

    /// <summary>
    /// Set only after both libraries have loaded, so later Init calls return at once.
    /// </summary>
    private bool _isInit = false;

    public bool IsInit
    {
        get => _isInit;
    }
        
    #region 初始化加载数据

    public override void Init()
    {
        if (_isInit)
            return;
           
        // Player data is loaded first; loadData does nothing itself when it has already run.
        Singleton<GameDataManager>.Instance.loadData();
        LoadAllCardFromJsonData();
        LoadCardGroupFormJsonData();
        _isInit = true;
    }

    private void LoadAllCardFromJsonData()
    {
        string path = ("Data/CardData");
        // Creates an empty inner dictionary per enum member by casting 0, 1, 2 and so on to
        // CardType. This relies on the values running from 0 in declaration order, and gives every
        // type a container even when it has no cards.
        var typeStr = Enum.GetNames(typeof(CardType));
        for (int i = 0; i < typeStr.Length; i++)
        {
            if (!_cardLib.ContainsKey((CardType)i))
            {
                _cardLib[(CardType)i] = new Dictionary<string, Card>();
            }
        }
        // Only text assets whose name contains CardData_ are read as cards; other assets in the
        // folder are skipped.
        TextAsset[] assets = Resources.LoadAll<TextAsset>(path);
        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i].name.Contains("CardData_"))
            {
                Card card = DeserializeCardJson(assets[i].text);

                if (!_cardLib.ContainsKey(card.CType))
                {
                    _cardLib[card.CType] = new Dictionary<string, Card>();
                }
                // Add throws ArgumentException on a duplicate card ID within one type, which stops
                // the load partway.
                _cardLib[card.CType].Add(card.CID, card);
            }
        }
    }
        
    /// <summary>
    /// 初始化依靠json游戏卡牌库
    /// </summary>
    private void LoadCardGroupFormJsonData()
    { 
        // Group files must have CardGroup_ in their name, and each CSID must be unique because Add
        // throws on a duplicate.
        TextAsset[] assets = Resources.LoadAll<TextAsset>("Data/CardData/CardGroupData");//缓存卡牌组资料 此方法需要用组去加载卡牌
        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i].name.Contains("CardGroup_"))
            {
                var cardGroup = JsonConvert.DeserializeObject<CardGroup>(assets[i].text);
                _cardGroupLib.Add(cardGroup.CSID, cardGroup);
            }
        }
    }
        
    /// <summary>
    /// 重读json游戏卡牌库(初始化完通过CardManager.Instance.gameCardLib获取)
    /// </summary>
    public void ReLoadAllCardFromJsonData()
    {
        // Clearing also removes the per-type containers; LoadAllCardFromJsonData rebuilds them
        // before reading files.
        _cardLib.Clear();
        LoadAllCardFromJsonData();
    }
        
    /// <summary>
    /// 重读json卡牌组库(初始化完通过CardManager.Instance.gameCardLib获取)
    /// </summary>
    public void ReLoadCardGroupFormJsonData()
    {
        _cardGroupLib.Clear();
        LoadCardGroupFormJsonData();
    }
        
    /// <summary>
    /// 反序列卡牌数据
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    public Card DeserializeCardJson(string jsonData)
    {
        // Newtonsoft leaves each Modles entry as a generic JSON object. Its ToString gives the
        // JSON text back, which is checked for marker field names in a fixed order and
        // deserialized again into the matching model type. Because Contains searches the whole
        // text, an entry mentioning RoleID anywhere becomes a RoleCard even if it also has
        // SkillID. An entry with no marker becomes null, and a card without Modles throws
        // NullReferenceException at Count.
        var card = JsonConvert.DeserializeObject<Card>(jsonData);
            
        for (int i = 0; i < card.Modles.Count; i++)
        {
            string json = card.Modles[i].ToString();
            object model = null;
            if (json.Contains("RoleID"))
            {
                model = JsonConvert.DeserializeObject<RoleCard>(json);
            }
            else if(json.Contains("SkillID"))
            {
                model = JsonConvert.DeserializeObject<MagicCard>(json);
            }
            else if(json.Contains("HeroID"))
            {
                model = JsonConvert.DeserializeObject<HeroCard>(json);
            }
            card.Modles[i] = model;
        }
        return card;
    }
    #endregion

    #region 获取卡牌/卡牌组资料方法

    /// <summary>
    /// 获得卡牌ID分段值的字典
    /// </summary>
    /// <param name="cid">卡牌ID</param>
    /// <returns></returns>
    public Dictionary<CardIDType, int> GetCardIDInfo(string cid)
    {
        // Example: "1-12-2-3" gives Type 1, ID 12, Quality 2, Star 3. Fewer than four segments
        // throws IndexOutOfRangeException, and a non-numeric segment throws FormatException.
        var cround = cid.Split(IDSplit);
        var dic = new Dictionary<CardIDType,int>();
        dic.Add(CardIDType.Type,int.Parse(cround[0]));
        dic.Add(CardIDType.ID,int.Parse(cround[1]));
        dic.Add(CardIDType.Quality,int.Parse(cround[2]));
        dic.Add(CardIDType.Star,int.Parse(cround[3]));
        return dic;
    }

    /// <summary>
    /// 获得卡牌ID分段某个值
    /// </summary>
    /// <param name="cid">卡牌ID</param>
    /// <param name="cardIDType">获取类型，根据ID的顺序分成：类型/ID/品质/星级</param>
    /// <returns></returns>
    public int GetCardIDInfo(string cid, CardIDType cardIDType)
    {
        var cround = cid.Split(IDSplit);
        // Uses the enum value as the segment index, so "1-12-2-3" with Quality returns 2.
        return int.Parse(cround[(int)cardIDType]);
    }
    
    /// <summary>
    /// 拼接卡牌ID
    /// </summary>
    /// <param name="ss">数组</param>
    /// <returns></returns>
    public string ComposeCardID(string[] ss)
    {
        // Logs and returns null when fewer than four parts are given; parts beyond the fourth are
        // ignored.
        if (ss.Length < 4)
        {
            Debug.Log("ID 错误");
            return null;
        }
        return ss[0]+"-"+ss[1]+"-"+ss[2]+"-"+ss[3];
    }
    
    /// <summary>
    /// 拼接卡牌ID
    /// </summary>
    /// <param name="idData">字典</param>
    /// <returns></returns>
    public string ComposeCardID(Dictionary<CardIDType, int> idData)
    {
        // Throws KeyNotFoundException if any of the four keys is missing.
        return idData[CardIDType.Type]+"-"+idData[CardIDType.ID]+"-"+idData[CardIDType.Quality]+"-"+idData[CardIDType.Star];
    }
    
    /// <summary>
    /// 根据卡牌ID获得单张卡牌资料
    /// </summary>
    /// <param name="cid">卡牌ID</param>
    /// <returns></returns>
    public Card GetCard(string cid)
    {
        // A miss logs and returns null; a malformed ID throws while parsing instead.
        var cardType = (CardType)GetCardIDInfo(cid, CardIDType.Type);
      
        if (_cardLib.ContainsKey(cardType)
            &&  _cardLib[cardType].ContainsKey(cid))
        {
            return _cardLib[cardType][cid];
        }
        Debug.Log("没有此卡牌数据1:"+cid);
        return null;
    }
    
    /// <summary>
    /// 根据卡牌品种ID获得单张卡牌资料
    /// </summary>
    /// <param name="cType">卡牌大类型</param>
    /// <param name="tt">卡牌的特殊类型ID</param>
    /// <param name="qualityType">卡牌品质</param>
    /// <param name="starType">卡牌星级</param>
    /// <returns></returns>
    public Card GetCard(CardType cType, string tt, QualityType qualityType = QualityType.White,
        StarType starType = StarType.x)
    {
        // Scans one type linearly. It keeps cards whose ID quality and star segments equal the
        // requested enum values, then returns the first with a RoleCard model whose roleType
        // equals tt. Only cards carrying a RoleCard model can match, and dictionary iteration
        // order decides which card wins if several match.
        if ( _cardLib.ContainsKey(cType))
        {
            foreach (var card in _cardLib[cType])
            {
                var cidData = GetCardIDInfo(card.Key);
                if(cidData[CardIDType.Quality] != (int)qualityType || cidData [CardIDType.Star] != (int)starType) continue;
                foreach (var model in card.Value.Modles)
                {
                    if(model == null) continue;
                    var rc = model as RoleCard;
                    if (rc != null && rc.roleType == tt)
                        return card.Value;
                }
            }
            Debug.Log("没有此卡牌数据2:"+tt);
            return null;
           
        }
        Debug.Log("没有此卡牌数据3:"+tt);
        return null;
    }


    /// <summary>
    /// 获得指定卡牌ID组的卡对象集合
    /// </summary>
    /// <param name="cardIDs">卡牌ID组</param>
    /// <returns></returns>
    public List<Card> GetCards(List<string> cardIDs)
    {
        // Unknown IDs are logged and skipped, so the result can be shorter than the input. An
        // empty result becomes null, so callers must check for null rather than an empty list.
        if (cardIDs == null)
        {
            return null;
        }
        List <Card> cs= new List<Card>();
        for (int i = 0; i < cardIDs.Count; i++)
        {
            var card = Singleton<CardManager>.Instance.GetCard(cardIDs[i]);
            if(card == null){Debug.Log("牌库中无此牌"); continue;}
            cs.Add(card);
        }
        if (cs.Count == 0)
        {
            Debug.Log("没有牌");
            return null;
        }
       return cs;
    }
    
    /// <summary>
    /// 获得指定类型的卡牌
    /// </summary>
    /// <param name="cards">可用的集合</param>
    /// <param name="cardType">类型</param>
    /// <returns></returns>
    public List<Card> GetCardsByType(List<Card> cards, CardType cardType)
    {
        if (cards == null)
        {
            return null;
        }

        // Filters by the stored CType and returns null, not an empty list, when nothing matches;
        // null entries in cards would throw.
        List <Card> cs= new List<Card>();
        for (int i = 0; i < cards.Count; i++)
        {
            if(cards[i].CType!=cardType)continue;
            cs.Add(cards[i]);

        }
        if (cs.Count == 0)
        {
            Debug.Log("未找到此类型牌");
            return null;
        }
        return cs;
    }
    /// <summary>
    /// 获得卡牌组
    /// </summary>
    /// <param name="cardGroup">卡牌组对象</param>
    /// <returns></returns>
    public List<Card> GetGroupCards(CardGroup cardGroup)
    {
        // Unlike GetCards, unknown IDs are added as null entries, keeping positions aligned with
        // CIDList; null is returned only for an empty CIDList.
        List<Card> cs= new List<Card>();
        for (int i = 0; i < cardGroup.CIDList.Count; i++)
        {
            cs.Add(GetCard(cardGroup.CIDList[i]));
        }
        if (cs.Count == 0)
        {
            return null;
        }
        return cs;
    }
    
    /// <summary>
    /// 获得卡牌组
    /// </summary>
    /// <param name="cardGroupStr">卡牌组ID</param>
    /// <returns></returns>
    public List<Card> GetGroupCards(string cardGroupStr)
    {
        List<Card> cs= new List<Card>();
        // An unknown group ID returns null. A known group with an empty CIDList returns an empty
        // list, and unknown card IDs again appear as null entries.
        if (_cardGroupLib.ContainsKey(cardGroupStr))
        {
            for (int i = 0; i < _cardGroupLib[cardGroupStr].CIDList.Count; i++)
            {
                cs.Add(GetCard(_cardGroupLib[cardGroupStr].CIDList[i]));
            }
            return cs;
        }
        return null;
    }

    #endregion

    #region 实例化卡牌方法
    /// <summary>
    /// 生成大卡牌
    /// </summary>
    /// <param name="cid">卡牌ID</param>
    /// <param name="root">父级</param>
    /// <param name="isAniCard">是否是动画的卡牌</param>
    /// <param name="isShowMask">盖层的开关</param>
    /// <returns></returns>
    public GameObject CreateBigCardObj(string cid, Transform root, bool isAniCard,bool isShowMask=false)
    {
        // Both prefabs must contain children named Button and Mask, as well as the ones
        // SetBigCardShowData looks up.
        var path = "";
        if (isAniCard)
        {
            path = ("Prefabs/UI/Cards/CardBigCompose");
        }
        else
        {
            path = ("Prefabs/UI/Cards/CardBig");
        }
         
        // A missing card gives null here, and SetBigCardShowData then throws on card.IconPath.
        var card = Singleton<CardManager>.Instance.GetCard(cid);
        // 卡牌实例化
        var cardBig = GameObject.Instantiate(Resources.Load(path) as GameObject, root).transform;
        // As the last sibling it draws on top of the other children of root.
        cardBig.transform.SetAsLastSibling();
        cardBig.name = "cardBig";
        SetBigCardShowData(card, cardBig);
        cardBig.Find("Button").gameObject.SetActive(isShowMask);
        cardBig.Find("Mask").gameObject.SetActive(isShowMask);

        return cardBig.gameObject;
    }
    
    /// <summary>
    /// 获取大卡牌并渲染
    /// </summary>
    /// <param name="card"></param>
    /// <param name="cardBig"></param>
    public void SetBigCardShowData(Card card, Transform cardBig)
    {
        // icon图片加载
        var path = System.IO.Path.ChangeExtension(card.IconPath.Replace("Assets/Resources/", ""), null);
        // The line above turns an IconPath like "Assets/Resources/Image/Icon/a.png" into
        // "Image/Icon/a", a Resources path without extension; only the file's extension is cut.
        cardBig.Find("Head_Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        cardBig.Find("Spend_Text").GetComponent<Text>().text = card.Consume.ToString();
        cardBig.Find("Name_Text").GetComponent<Text>().text = card.CName;
        cardBig.Find("Info_Text").GetComponent<Text>().text = card.CTextDict;

        // Only the first RoleCard model fills the stat texts, and cards without one keep the
        // prefab's texts. A null model entry throws at GetType.
        foreach (var model in card.Modles)
        {
            if (model.GetType() == typeof(RoleCard))
            {
                var v = (RoleCard)model;
                cardBig.Find("DataNode/Damage_Text").GetComponent<Text>().text = v.Damage.ToString();
                cardBig.Find("DataNode/Defense_Text").GetComponent<Text>().text = v.AttackSpeed.ToString();
                cardBig.Find("DataNode/HP_Text").GetComponent<Text>().text = v.HP.ToString();
                cardBig.Find("DataNode/Number_Text").GetComponent<Text>().text = v.RoleNum.ToString();
                break;
            }
        }
        // Backgrounds are chosen by the quality's numeric value; for example, quality 2 loads
        // Image/Card/BigCard/bigCardBg_2.
        cardBig.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Card/BigCard/bigCardBg_" + (int)card.Quality);
        cardBig.transform.Find("Spend_bg1").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Card/BigCard/bigCardB1_" + (int)card.Quality);
        cardBig.transform.Find("Spend_bg2").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Card/BigCard/bigCardB2_" + (int)card.Quality);
        var star = cardBig.transform.Find("Star_Image").gameObject;
        // Clones the Star_Image template once per star value into ContentStar and activates each
        // clone, so a star value of 3 adds three stars. Calling this again on the same object adds
        // more stars rather than replacing them.
        for (var i = 0; i < (int)card.Star; i++)
        {
            var go = GameObject.Instantiate(star, cardBig.transform.Find("ContentStar"));
            go.SetActive(true);
        }
    }

    /// <summary>
    /// 生成小卡牌
    /// </summary>
    /// <param name="card">卡牌资料</param>
    /// <param name="root">父级</param>
    /// <returns></returns>
    public GameObject CreateMinCardObj(Card card, Transform root)
    {
        var obj = GameObject.Instantiate(Resources.Load("Prefabs/UI/Cards/Card") as GameObject, root);
        // The instance is named with the card ID rather than a fixed name.
        obj.name = card.CID;
        SetMinCardShowData(card, obj.transform);
        return obj;
    }
    
    /// <summary>
    /// 初始化小卡牌数据
    /// </summary>
    /// <param name="card">卡牌资料</param>
    /// <param name="obj">小卡牌对象</param>
    public void SetMinCardShowData(Card card, Transform obj)
    {
        // icon图片加载
        var path = System.IO.Path.ChangeExtension(card.IconPath.Replace("Assets/Resources/", ""), null);
        obj.transform.Find("Head_Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        obj.transform.Find("Name_Text").GetComponent<Text>().text = card.CName;
        obj.transform.Find("Spend_Text").GetComponent<Text>().text = card.Consume.ToString();
        
        // Small card art also follows the quality's numeric value, using the miniCardBg_ and
        // miniCardT_ sprites.
        obj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Card/MiniCard/miniCardBg_" + (int)card.Quality);
        obj.transform.Find("Spend_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Card/MiniCard/miniCardT_" + (int)card.Quality);
        var star = obj.transform.Find("Star_Image").gameObject;
        for (var i = 0; i < (int)card.Star; i++)
        {
            var go = GameObject.Instantiate(star, obj.transform.Find("ContentStar"));
            go.SetActive(true);
        }
        // The action buttons and lock cover start hidden. The prefab must contain all four
        // children, or Find returns null and this throws.
        obj.transform.Find("Button_Op").gameObject.SetActive(false);
        obj.transform.Find("Button_1").gameObject.SetActive(false);
        obj.transform.Find("Button_2").gameObject.SetActive(false);
        obj.transform.Find("Lock_bg").gameObject.SetActive(false);
    }
    #endregion

    #region AramAram~
    //排序
    public void Sort(List<string> cards, CardType fristType = CardType.Role, bool isDescending = false, bool isQAID = false)
    {
        if (isDescending)
        {
            if (isQAID)
            {
                cards.Sort((c1, c2) =>
                    -1 * GetCardIDInfo(c1, CardIDType.Quality).CompareTo(GetCardIDInfo(c2, CardIDType.Quality)));
            }
            else
            {
                // IDs compare as whole strings, not by segment value, so "1-10-0-0" comes before
                // "1-2-0-0"; Reverse then flips that order.
                cards.Sort();
                cards.Reverse();
            }
        }
        else
        {
            if (isQAID)
            {
                cards.Sort((c1, c2) =>
                    GetCardIDInfo(c1, CardIDType.Quality).CompareTo(GetCardIDInfo(c2, CardIDType.Quality)));
            }
            else
                cards.Sort();
        }

        if (fristType != CardType.Role)
        {
            List<string> firstTypeCards = new List<string>();
            List<string> other = new List<string>();
            for (int i = 0; i < cards.Count; i++)
            {
                if (GetCardIDInfo(cards[i], CardIDType.Type) == (int)fristType)
                {
                    firstTypeCards.Add(cards[i]);
                }
                else
                {
                    other.Add(cards[i]);
                }
            }
            // The split keeps the sorted order inside each part. The list is refilled in place, so
            // the caller's own list reference sees the result.
            var ordered = firstTypeCards.Concat(other).ToList();
            cards.Clear();
            cards.AddRange(ordered);
        }
    }
    #endregion


}
#endregion
