/*
 * Starts the app: it publishes a static instance, caps the frame rate and can wipe the saved data.
 * It then either opens the card editor, or loads game data and shows the main panel. Loading sends
 * load commands in order: game, map, card, player. It then updates the daily counters that depend
 * on time since the last stored timestamp.
 */
using System;
using System.Globalization;
using TinyTeam.UI;
using UnityEngine;

public class MainManager : MonoBehaviour
{
    [Header("敌人能量恢复速度")]
    public float enemyPowerSpeed = 0.2f;

    [Header("敌人-->暴走能量速度")]
    public float enemyBallisticPowerSpeed = 2f;

    [Header("玩家能量恢复速度")]
    public float playerPowerSpeed = 1f;

    [Header("玩家-->暴走能量速度")]
    public float playerBallisticPowerSpeed = 2f;

    [Header("暴走时间")]
    public int ballisticTime = 180;

    [Header("游戏速度")]
    public float gameLoopSpeed = 1f;

    [Header("清除存档")]
    public bool isClearData;

    [Header("打开卡牌编辑器")]
    public bool isOpenCardEdit;

    /// <summary>
    /// Awake assigns this, so it is null until this component has woken.
    /// </summary>
    public static MainManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 60;
        if (isClearData)
        {
            Singleton<GameDataManager>.Instance.clearData();
        }
        // The editor branch skips GameDataInit, so in that mode no game data is loaded and the
        // exit controller is never initialised.
        if (isOpenCardEdit)
        {
            TTUIRoot.Instance.SetResolution(ResolutionType.L_1920x1080);
            TTUIPage.ShowPage<ECard_Mode>();
        }
        else
        {
            GameDataInit();
            TTUIPage.ShowPage<MainPanel>();
            SingletonMonoBehaviour<ExitController>.Instance.init();
        }
    }

    private void GameDataInit()
    {
        Singleton<RoleAndBuildManager>.Instance.Init(true);
        Singleton<VFXManager>.Instance.Init(true);
        Singleton<CommandManager>.Instance.SendCommand(CommandType_Data.LoadData_Game);
        Singleton<CommandManager>.Instance.SendCommand(CommandType_Data.LoadData_Map, GameDataManager.gameParam.curMap);
        Singleton<CommandManager>.Instance.SendCommand(CommandType_Data.LoadData_Card);
        Singleton<CommandManager>.Instance.SendCommand(CommandType_Data.LoadData_Player);
        // On first launch, a screen whose shorter side is 720 or less (for example 1280x720) turns
        // HD off. Later launches keep whatever value is stored.
        if (GameDataManager.gameParam.isFirst && Math.Min(Screen.width, Screen.height) <= 720)
        {
            GameDataManager.gameParam.isHD = false;
        }
        TimeJudge();
    }

    private void TimeJudge()
    {
        // The literal text "null" marks a save with no timestamp. The first run stores now and
        // bumps dayNum without checking how much time has passed.
        if (GameDataManager.gameParam.curGiftTime == "null")
        {
            GameDataManager.gameParam.curGiftTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            GameDataManager.gameParam.dayNum++;
            return;
        }
        // The text is written and parsed with the invariant culture, so a change of device locale
        // between launches reads it the same.
        int totalMinutes = Convert.ToInt32(DateTime.Now.Subtract(DateTime.Parse(GameDataManager.gameParam.curGiftTime, CultureInfo.InvariantCulture)).TotalMinutes);
        // 1440 minutes is one day. For example, 1500 minutes since the stored time resets the
        // timestamp and playTime. It also moves dayNum forward, so 7 becomes 8 and wraps to 1. At
        // exactly 1440 nothing changes.
        if (totalMinutes > 1440)
        {
            GameDataManager.gameParam.curGiftTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            GameDataManager.gameParam.dayNum++;
            GameDataManager.gameParam.playTime = 0;
            if (GameDataManager.gameParam.dayNum > 7)
            {
                GameDataManager.gameParam.dayNum = 1;
            }
        }
    }
}
