/*
 * Drives the in-battle screen: Awake looks up every child by path once and wires the redraw,
 * deck-view, deck-close and whole-panel click handlers. After that, other code pushes values in
 * through the public setters. Awake must run before Refresh or any setter, because they all use
 * the transforms it caches and the static Ins it assigns. The redraw and deck buttons act on the
 * local player fetched from PlayerManager, the same player Refresh hands the CardRoot child to.
 * The countdown, stamina and base-health setters only change visuals and keep no state beyond the
 * tweens they start.
 */
using DG.Tweening;
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GamePanel : TTUIPage
{
    /// <summary>
    /// GamePanel单例
    /// </summary>
    public static GamePanel Ins;

    private Transform Top;
    private Transform Bar_Image1;                    //基地血量
    private Transform Bar_Image2;
    private Transform HeadBg_Image1;                   //头像
    private Transform HeadBg_Image2;
    private Text Time_Text;                             //倒计时

    private Transform Middle;
    private Transform BuffList_1;
    private Transform BuffList_2;
    private Transform BuffIcon;

    private Transform Bottom;
    private Transform Button_Cards;                    //卡组查看
    private Transform Button_Resend;                   //重抽按钮
    private Transform Power_Button;
    private Transform PowerBar_Image;                  //体力条
    private Transform Button_ChangeRoad;               //改变路线
    private Transform CardPanel;

    private Image PowerBar;                            //体力条
    private Text PowerText;                          //体力值

    /// <summary>
    /// Awake relies on the prefab at uiPath having Top, Middle, Bottom, CardPanel and CardRoot
    /// children with the exact names it looks up.
    /// </summary>
    public GamePanel() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "Prefabs/UI/GamePanel";
    }
    
    public override void Awake(GameObject go)
    {
        Ins = this;

        Top = transform.Find("Top");
        Bar_Image1 = Top.Find("Bar_Image1");
        Bar_Image2 = Top.Find("Bar_Image2");
        HeadBg_Image1 = Top.Find("HeadBg_Image1");
        HeadBg_Image2 = Top.Find("HeadBg_Image2");
        Time_Text = Top.Find("Time_Text").GetComponent<Text>();

        Middle = transform.Find("Middle");
        BuffList_1 = Middle.Find("BuffList_1");
        BuffList_2 = Middle.Find("BuffList_2");
        BuffIcon = Middle.Find("BuffIcon");

        Bottom = transform.Find("Bottom");
        Button_Cards = Bottom.Find("Button_Cards");
        Button_Resend = Bottom.Find("Button_Resend");
        Power_Button = Bottom.Find("Power_Button");
        Button_ChangeRoad = Bottom.Find("Button_ChangeRoad");
        PowerBar_Image = Bottom.Find("PowerBar_Image");
        PowerBar = PowerBar_Image.Find("bar").GetComponent<Image>();
        PowerText = PowerBar_Image.Find("Text").GetComponent<Text>();

        CardPanel = transform.Find("CardPanel");
        CardPanel.gameObject.SetActive(false);

        // The redraw label is fixed at 3 to match the count passed to ResendCard in
        // Button_ResendClick, so the two must change together.
        Button_Resend.Find("Use_Text").GetComponent<Text>().text = "3";
        Button_Resend.GetComponent<Button>().onClick.AddListener(Button_ResendClick);
        Button_Cards.GetComponent<Button>().onClick.AddListener(Button_CardsClick);

        // The change-road handler sits on an EventTrigger on the panel root, so a click on the
        // panel that no child button handles bubbles up to it and carries the screen position it
        // needs.
        UnityAction<BaseEventData> action = Button_ChangeRoadClick;
        EventTrigger.Entry entryEnter = new EventTrigger.Entry();           //触发方式
        entryEnter.eventID = EventTriggerType.PointerClick;
        entryEnter.callback.AddListener(action);                            //添加事件回调
        transform.gameObject.AddComponent<EventTrigger>().triggers.Add(entryEnter); //gameobject添加EventTrigger组件 和触发方法

        CardPanel.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            CardPanel.gameObject.SetActive(false);
        });
    }

    public override void Refresh()
    {
        PlayerManager.Instance.GetPlayer(PlayeType.Me).SetSeat(transform.Find("CardRoot"));
    }

    private void Button_ResendClick()
    {
        PlayerManager.Instance.GetPlayer(PlayeType.Me).ResendCard(3);
    }

    private void Button_CardsClick()
    {
        CardPanel.gameObject.SetActive(true);
        Transform content = CardPanel.Find("Scroll View/Viewport/Content");
        // Clears the previous listing so repeated opens don't stack copies; Destroy is deferred to
        // the end of the frame, so childCount stays fixed during the loop and every child is
        // visited.
        for(int i = 0; i < content.transform.childCount; i++)
        {
            Object.Destroy(content.transform.GetChild(i).gameObject);
        }
        // Lists the local player's AtkCardLib as small cards, one per entry, in list order.
        List<Card> cards = PlayerManager.Instance.GetPlayer(PlayeType.Me).AtkCardLib;
        for (int i = 0; i < cards.Count; i++)
        {
            CardManager.Instance.CreateMinCardObj(cards[i], content);
        }
    }

    private void Button_ChangeRoadClick(BaseEventData baseEventData)
    {
        PointerEventData pointerEventData = baseEventData as PointerEventData;
        MapManager.Instance.GetPosByScreenXY(pointerEventData.position);
    }

    /// <summary>
    /// 设置体力数值
    /// </summary>
    /// <param name="p"></param>
    public void SetBar(float p)
    {
        // p runs on a 0 to 10 scale: p = 7.5 fills the bar to 0.75 and shows 7, because the text
        // is floored while the bar is not.
        PowerBar.fillAmount = p * 0.1f;
        PowerText.text = Mathf.Floor(p).ToString();
    }

    /// <summary>
    /// 设置卡组卡片数量
    /// </summary>
    /// <param name="n"></param>
    public void SetCardNumber(int n)
    {
        Button_Cards.Find("Number_Text").GetComponent<Text>().text = n.ToString();
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    /// <param name="t"></param>
    public void CountDown(int t)
    {
        string timer = "";
        // Pads minutes and seconds to two digits: t = 75 gives 01:15 and t = 5 gives 00:05, while
        // minutes above 99 print in full.
        timer += t / 60 < 10 ? "0" + (t / 60) + ":" : (t / 60) + ":";
        timer += t % 60 < 10 ? "0" + (t % 60) : (t % 60).ToString();
        Time_Text.text = timer;
        //30秒进度提示
        if (t == 30)
        {
            // The warning starts only when t equals exactly 30, so callers must pass through 30.
            // SetLoops(-1) uses the default Restart loop, which snaps back to the start colour
            // every second.
            Time_Text.DOColor(Color.red, 1).SetLoops(-1);
        }
        //时间到
        if(t==0)
        {
            // Kills the looping tween first, otherwise it would keep overwriting the fixed red.
            Time_Text.DOKill();
            Time_Text.color = Color.red;
        }

    }

    /// <summary>
    /// 体力不足
    /// </summary>
    public void NoEnergy()
    {
        // Kills any running pulse and resets the scale first, so repeated calls restart the effect
        // from normal size instead of compounding it.
        PowerText.transform.DOKill();
        PowerText.transform.localScale = Vector3.one;
        PowerText.color = Color.red;
        // Four yoyo loops of 0.1 s go up to 1.5x and back twice and end at normal size, after
        // which the colour returns to white.
        PowerText.transform.DOScale(1.5f, 0.1f).SetLoops(4, LoopType.Yoyo).OnComplete(()=> 
        {
            PowerText.transform.localScale = Vector3.one;
            PowerText.color = Color.white;
        });
    }

    public void SetHP(MapBlockType type, RoleData roleData)
    {
        // The shake fires for any type with HP at or below zero, before the switch and even for
        // types that update no bar.
        if (roleData.HP <= 0)
        {
            Camera.main.DOShakePosition(0.3f, 0.2f);
        }
        switch (type)
        {
            case MapBlockType.Player_castle1:
                Bar_Image1.Find("bar").GetComponent<Image>().fillAmount = roleData.HP / roleData.MaxHP;
                break;
            case MapBlockType.Enemy_castle1:
                Bar_Image2.Find("bar").GetComponent<Image>().fillAmount = roleData.HP / roleData.MaxHP;
                break;
            case MapBlockType.Enemy_BossCastle1:
                Bar_Image2.Find("bar").GetComponent<Image>().fillAmount = roleData.HP / roleData.MaxHP;
                break;
        }
    }
}
