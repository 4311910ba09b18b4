/*
 * Keeps one side's card state: the deck (_atkCardLib), a draw queue (_sendCards), the hand, and
 * energy capped at 10. The deck is filled with SetCardToLib, SetSeat reads slot positions from the
 * seat, and ResendCard builds a queue and deals the hand through SendOneCard. For Me, each dealt
 * card gets a UI object named "card_<index>"; its CardUIEvent play event calls PlayOneCard with
 * that index. Playing a card spends energy, sends a PlayCard command, rebuilds and reslots the
 * hand, and then draws a replacement. GetNextSendCard skips queued cards that are already held as
 * many times as the deck contains them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Player
{

    /// <summary>
    /// Local positions of the hand slots, indexed like _handCards. The defaults are four slots 180
    /// apart; for Me they are replaced from the seat's Card_1..Card_4 children.
    /// </summary>
    private List<Vector3> _cardPosList;
    /// <summary>
    /// Where played or discarded card objects fly before they are destroyed; SetSeat overwrites it
    /// with the seat's CardEndPos.
    /// </summary>
    private Vector3 cardEndPos;
  
    private List<Card> _handCards;          //手牌
    private List<Card> _atkCardLib;         //进攻卡组
    /// <summary>
    /// Draw queue with its front at index 0, refilled from the deck whenever it runs empty.
    /// </summary>
    private List<Card> _sendCards;          //发牌卡组列表
    private PlayeType _playeType;

    /// <summary>
    /// Energy, kept at or below 10 by AddPower and reduced by PlayOneCard and ResendCard.
    /// </summary>
    private float _curPower;
    //座位
    public Transform SeatRoot;

    #region  ==============属性想关=================
    public List<Card> HandCards
    {
        get => _handCards;
    }

    public List<Card> AtkCardLib
    {
        get => _atkCardLib;
    }

    public PlayeType PlayeType
    {
        get => _playeType;
    }

    public float CurPower
    {
        get => _curPower;
    }
    #endregion
    public Player(PlayeType type)
    {
        _cardPosList = new List<Vector3>()
        {
            new Vector3(-270,0,0),
            new Vector3(-90,0,0),
            new Vector3(90,0,0),
            new Vector3(270,0,0),
        };
        cardEndPos = new Vector3(-Screen.width / 2 + 60, -100, 0);
        _handCards = new List<Card>();
        _atkCardLib = new List<Card>();
        _sendCards = new List<Card>();

        _playeType = type;
    }
    /// <summary>
    /// 获取下一张要发的牌
    /// 
    /// 如果当前牌在手牌中有，特数量超过了卡组，直接移除它
    /// 继续发下一张，知道发进攻牌中存的手牌中没有的，那么
    /// 就是玩家手牌中的牌数不足了，需要重抽
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    private Card GetNextSendCard(Card card)
    {
        // Counts how many copies of this CID are already in hand.
        int handCount = 0;
        for (int i = 0; i < _handCards.Count; i++)
        {
            if (_handCards[i].CID == card.CID)
            {
                handCount++;
            }
        }
        if(handCount > 0)
        {
            int sendCount = 0;
            // Counts how many copies of this CID the deck holds.
            for (int i = 0; i < _atkCardLib.Count; i++)
            {
                if (_atkCardLib[i].CID == card.CID)
                {
                    sendCount ++;
                }
            }
            //发的牌大于等于手牌库牌数
            if (handCount >= sendCount) 
            {
                // The card checked is always the current queue front, so this drops exactly that
                // card.
                _sendCards.RemoveAt(0);
                if (_sendCards.Count <= 0)
                {
                    //没有卡牌了需要根据进攻牌数，重新生成摸拍卡组
                    //可能会出现手牌数量不足进攻数的情况，需要重抽
                    SetSendCards();
                    // Every card of the deck is already in hand: the front card of the new queue
                    // is dealt again.
                    return _sendCards[0];
                }
                // Repeats the check on the new front until a card passes or the queue empties.
                return GetNextSendCard(_sendCards[0]);
            }
            else
            {
                return card;
            }
        }
        else
        {
            return card;
        }
    }

    /// <summary>
    /// 增加能量
    /// </summary>
    /// <param name="v">增加值</param>
    public void AddPower(float v)
    {
        // Energy already above the cap is clamped, and v is not added.
        if (_curPower > 10)
        {
            _curPower = 10;
            return;
        }
        // Example: 8.5 + 2 reaches 10 and is capped there.
        if (_curPower + v >= 10)
        {
            _curPower = 10;
            return;
        }
        _curPower += v;
    }
    #region  ==============操作卡牌_牌库=================
    //设置卡牌库
    public void SetCardToLib(List<Card> cards)
    {
        // The passed list object itself becomes the deck, so later Add and Remove calls here also
        // change the caller's list.
        _atkCardLib = cards;
    }
    public void SetCardToLib(CardGroup cardGroup)
    {
        _atkCardLib = CardManager.Instance.GetGroupCards(cardGroup);
    }
    //添加卡牌到卡牌库
    public void AddCardToLib(Card card)
    {
        _atkCardLib.Add(card);
    }
    public void AddCardToLib(List<Card> cards)
    {
        // Builds a new list, so the deck stops sharing its instance with any list passed to
        // SetCardToLib.
        List<Card> curCardList = Enumerable.Concat(_atkCardLib,cards).ToList();
        _atkCardLib = curCardList;
    }
    public void AddCardToLib(CardGroup cardGroup)
    {
        AddCardToLib(CardManager.Instance.GetGroupCards(cardGroup));
    }

    //从卡牌库删除一张卡牌
    public void DelCardByLib(Card card)
    {
        // List.Remove deletes only the first element equal to card.
        _atkCardLib.Remove(card);
    }
    public void DelCardByLib(List<Card> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            _atkCardLib.Remove(cards[i]);
        }
    }
    public void DelCardByLib(CardGroup cardGroup)
    {
        DelCardByLib(CardManager.Instance.GetGroupCards(cardGroup));
    }
    //从卡牌库移除所有牌
    public void DelAllCardByLib()
    {
        _atkCardLib.Clear();
    }
    #endregion


       
    /// <summary>
    /// 初始化发牌列表
    /// </summary>
    public void SetSendCards(List<Card> cards = null)
    {
        _sendCards.Clear();
        if (cards == null || cards.Count == 0)
        {
            // With no usable list given, the queue is rebuilt from the deck through GetRandomList.
            _sendCards = _atkCardLib.GetRandomList();
        }
        else
        {
            // The given list is used as is, and its order is the draw order.
            _sendCards = cards;
        }
    }
    //设置座位
    public void SetSeat(Transform transform)
    {
        SeatRoot = transform;
        // Only Me takes its slot positions from the seat, reading the Card_n placeholders and then
        // destroying them. Every type needs a CardEndPos child.
        switch (_playeType)
        {
            case PlayeType.Me:
                for (int i = 0; i < _cardPosList.Count; i++)
                {
                    _cardPosList[i] = transform.Find("Card_" + (i + 1)).transform.localPosition;
                    GameObject.Destroy(transform.Find("Card_" + (i + 1)).gameObject);
                }
                break;
        }
        cardEndPos = SeatRoot.Find("CardEndPos").localPosition;
    }
    /// <summary>
    /// 发一张牌
    /// </summary>
    public void SendOneCard()
    {
        if (_sendCards.Count <= 0)
        {
            //没有卡牌了需要根据进攻牌数，重新生成摸拍卡组
            //可能会出现手牌数量不足进攻数的情况，需要重抽
            SetSendCards();
        }
        // GetNextSendCard always returns the queue front. The hand gets what DeserializeCardJson
        // builds from that card's JSON, not the queue entry itself.
        Card card = CardManager.Instance.DeserializeCardJson(JsonConvert.SerializeObject(GetNextSendCard(_sendCards[0])));
        // This removes the card that was just dealt, because the dealt card is always the front.
        _sendCards.RemoveAt(0);
        switch (_playeType)
        {
            case PlayeType.Me:
                #region 创建手牌
                // Without a seat this returns before _handCards.Add, so the card has left the
                // queue but never reaches the hand.
                if (SeatRoot == null)
                {
                    Debug.Log("没有座位");
                    return;
                }
                GameObject cardObj = GameObject.Instantiate(Resources.Load("Prefabs/UI/Cards/Card") as GameObject, SeatRoot);

                // The name encodes the hand index, which CardUIEvent and the play handler parse
                // back; PlayOneCard renames the cards after each play.
                cardObj.name = "card_" + HandCards.Count;

                //头像
                string path = System.IO.Path.ChangeExtension(card.IconPath.Replace("Assets/Resources/", ""), null);

                cardObj.transform.Find("Head_Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
                cardObj.transform.Find("Name_Text").GetComponent<Text>().text = card.CName;
                //spend & bg
                cardObj.transform.Find("Spend_Text").GetComponent<Text>().text = card.Consume.ToString();
                // The background sprites are picked by the numeric value of Quality.
                cardObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Card/MiniCard/miniCardBg_" + (int)card.Quality);
                cardObj.transform.Find("Spend_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Card/MiniCard/miniCardT_" + (int)card.Quality);
                GameObject StarImage = cardObj.transform.Find("Star_Image").gameObject;
                // Adds one activated clone of the Star_Image template under ContentStar for each
                // star.
                for (int j = 0; j < (int)card.Star; j++)
                {

                    GameObject.Instantiate(StarImage, cardObj.transform.Find("ContentStar")).gameObject.SetActive(true);
                }
                
                #endregion

                // The card enters from x = Screen.width/2 and slides to its slot. The slot index
                // is the hand count before this card is added.
                cardObj.transform.localPosition = new Vector3(Screen.width/2, _cardPosList[_handCards.Count].y, 0);
                cardObj.transform.DOLocalMoveX(_cardPosList[_handCards.Count].x, 0.3f);
               CardUIEvent cardEvent = cardObj.GetComponent<CardUIEvent>();
                if (cardEvent == null)
                {
                    cardEvent = cardObj.AddComponent<CardUIEvent>();
                }
                // Disables dragging while the play runs. On failure the card tweens back and
                // dragging is re-enabled; on success it stays disabled while PlayOneCard destroys
                // the object.
                cardEvent.OnPlayCard += (object sender, EventArgs e) =>
                {
                
                    GameObject g = sender as GameObject;
                    bool isSucess = PlayOneCard(int.Parse(g.name.Split('_')[1]));
                    g.GetComponent<CardUIEvent>().enabled = false;

                    if (!isSucess)
                    {
                       g.GetComponent<CardUIEvent>().BackCurPos();
                        g.GetComponent<CardUIEvent>().enabled = true;
                    }
                };
                cardEvent.SetDefaultPos(_cardPosList[_handCards.Count]);
                card.CardObj = cardObj;
                break;
            case PlayeType.Enemy:                
                //敌人摸牌区与卡牌的摸牌区相同，就不创建卡牌对象了
                break;
            default:
                Debug.Log("未知玩家类型");
                break;
        }
        // Every type adds the card here, including Enemy, which has no UI object.
        _handCards.Add(card);

    }

    /// <summary>
    /// 出牌(执行卡牌行为，执行玩家位移，播放特效，播放动画)
    /// </summary>
    /// <param name="index">手牌索引</param>
    public bool PlayOneCard(int index)
    {
        Card card = _handCards[index];
        // Example: with 3 energy, a card costing 4 is refused and a card costing 3 is played.
        if (_curPower < card.Consume)
        {
            Debug.Log("能量不足:" + card.Consume);
            GamePanel.Ins.NoEnergy();
            return false;
        }
        else
        {
            _curPower -= card.Consume;
        }
        switch (_playeType)
        {
            case PlayeType.Me:
                Debug.Log("出牌:" + card.CName + " - " + card.CardObj.name);

                // Me cards target one block height above the start block; Enemy cards use the end
                // block.
                Vector3 targetPos = MapManager.GetPos(MapManager.GetStartIndex());
                targetPos.y += MapManager.blockW ;
                CommandManager.Instance.SendCommand(CommandType_UI.PlayCard, new object[] { card,targetPos,POR.Player });
               
                card.CardObj.transform.localScale = Vector3.one;
                card.CardObj.transform.DOScale(0.3f, 0.25f);
                // Shrinks the card and flies it to cardEndPos, destroying the object when the move
                // completes.
                card.CardObj.transform
                .DOLocalMove(cardEndPos, 0.2f).OnComplete(()=> {
                    GameObject.Destroy(card.CardObj);
                });
              
                //重新给模型定位
                List<Card> tmpHardList = new List<Card>();
                //从手牌中删除这张牌
                for (int i = 0; i < _handCards.Count; i++)
                {
                    if (i != index)
                    {
                        tmpHardList.Add(_handCards[i]);
                    }
                }
                _handCards = tmpHardList;
                // Moves the remaining cards to slots 0..n-1 and renames them, so the indices
                // parsed by later plays match the new hand.
                for (int i = 0; i < _handCards.Count; i++)
                {
                    _handCards[i].CardObj.transform.DOLocalMoveX(_cardPosList[i].x, 0.3f);
                    _handCards[i].CardObj.GetComponent<CardUIEvent>().SetDefaultPos(_cardPosList[i]);
                    _handCards[i].CardObj.name = "card_" + i;

                }
               
                break;
            case PlayeType.Enemy:
                Debug.Log("敌人出牌:" + card.CName);

                targetPos = MapManager.GetPos(MapManager.GetEndIndex());
                targetPos.y += MapManager.blockW;
                CommandManager.Instance.SendCommand(CommandType_UI.PlayCard, new object[] { card,targetPos,POR.Enemy });

                // The Enemy has no card objects, so removing the entry is enough.
                _handCards.RemoveAt(index);
                break;
            default:
                Debug.LogError("未知玩家类型");
                break;
        }
        //发一张牌
        SendOneCard();
        return true;
    }

    /// <summary>
    /// 重新抽卡
    /// </summary>
    /// <param name="p">消耗能量点</param>
    public void ResendCard(int p = 0)
    {
        switch (_playeType)
        {
            case PlayeType.Me:
                if (_atkCardLib == null)
                {
                    Debug.Log("根本没牌");
                    return;
                }
                // 玩家才需要消耗能量点
                if (_curPower >= p)
                {
                    _curPower -= p;
                }
                else
                {
                    GamePanel.Ins.NoEnergy();
                    Debug.Log("能量不足，无法重抽");
                    return;
                }
                //将手牌全部销毁
                for (int i = 0; i < _handCards.Count; i++)
                {
                    if (_handCards[i].CardObj != null)
                    {
                        GameObject obj = _handCards[i].CardObj;
                        obj.transform.localScale = Vector3.one;
                        obj.transform.DOScale(0.4f, 0.2f);
                        obj.transform
                    .DOLocalMove(cardEndPos, 0.2f).OnComplete(()=> 
                        GameObject.Destroy(obj));

                    }
                }
                    
                // Starts a fresh queue from the deck and deals four new cards.
                _handCards.Clear();
                SetSendCards();//设置发牌列表
                               //发牌   
                for (int i = 0; i < 4; i++)
                {
                    SendOneCard();
                }
                break;
            case PlayeType.Enemy:

                _handCards.Clear();
                SetSendCards();//设置发牌列表          
               
                // n is taken from the new queue, so the Enemy draws one card fewer than the queue
                // holds; e.g. a queue of 8 gives 7 draws. The Enemy pays no energy.
                for (int i = 0, n = _sendCards.Count - 1; i < n; i++)
                {
                    SendOneCard();
                }
                break;
            default:
                break;

        }

    }

}
