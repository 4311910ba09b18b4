/*
 * Drives the main menu page. Its constructor names the prefab to load. Awake stores a static
 * reference, then finds child transforms, binds the bottom buttons and schedules the first page
 * switch. Page changes go through MainPageView.SetPageIndex with 1-based numbers, and Refresh
 * rewrites only the gold counter.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : TTUIPage
{
    /// <summary>
    /// Set in Awake so other code can call RefreshGold on the open panel.
    /// </summary>
    public static MainPanel Ins;

    private MainPageView mainPageView;

    private Transform PageContent;

    private Transform Bottom;

    private Transform Top;

    private Transform Page_Card;

    private Transform Page_Mall;

    private Transform Page_Battle;

    private Transform Page_Skill;

    private Transform Page_HardLevel;

    private Text Text_StarN;

    private Text Text_DiamondN;

    private Text Text_GoldN;

    public MainPanel()
        : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "Prefabs/UI/MainPanel_New";
    }

    public override void Awake(GameObject go)
    {
        Ins = this;
        // The base Awake runs before InitUI, whose lookups all go through transform.
        base.Awake(go);
        InitUI();
        InitEvent();
        InitData();
    }

    private void InitUI()
    {
        Bottom = transform.Find("Bottom");
        Top = transform.Find("Top");
        // The pages are looked up under the same Content path that MainPageView falls back to when
        // no content is assigned.
        PageContent = transform.Find("PageView/Viewport/Content");
        Page_Card = PageContent.Find("Page_Card");
        Page_Mall = PageContent.Find("Page_Mall");
        Page_Battle = PageContent.Find("Page_Battle");
        Page_Skill = PageContent.Find("Page_Skill");
        Page_HardLevel = PageContent.Find("Page_HardLevel");
        mainPageView = transform.Find("PageView").GetComponent<MainPageView>();
        Text_StarN = Top.Find("Text_StarN").GetComponent<Text>();
        Text_DiamondN = Top.Find("Text_DiamondN").GetComponent<Text>();
        Text_GoldN = Top.Find("Text_GoldN").GetComponent<Text>();
    }

    private void InitEvent()
    {
        Bottom.Find("Button_Card").GetComponent<Button>().onClick.AddListener(delegate
        {
            // NextPage takes a 1-based number, so 2 selects the second child of the page content.
            NextPage(2);
        });
        Bottom.Find("Button_Battle").GetComponent<Button>().onClick.AddListener(delegate
        {
            NextPage(3);
        });
    }

    private void InitData()
    {
        // NextPage(3) is handed to DoBeforeTime with 0.5, rather than being called directly during
        // Awake.
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.5f, delegate
        {
            NextPage(3);
        }, false, false, 0f, false);
    }

    public override void Refresh()
    {
        RefreshGold();
    }

    public void RefreshGold()
    {
        Text_GoldN.text = GameDataManager.gameParam.curGolden.ToString();
    }

    public void NextPage(int index)
    {
        mainPageView.SetPageIndex(index);
    }
}
