/*
 * Runs one battle in the game scene. Awake initialises the managers and sends the data-load
 * commands, and OnEnable enables the entity game systems, requests the map and starts play. While
 * isGame is set, a repeating GameLoop tick gives enemies power and lets them play cards, and
 * Update gives the local player power every frame. A game-over event from the entity side stops
 * the loop, records the result in GameDataManager.gameParam and shows the score panel.
 */
using System;
using Unity.Entities;
using UnityEngine;
using TinyTeam.UI;

public class GameManager : MonoBehaviour
{
    public static  GameManager Instance { get; private set; }
    public event EventHandler OnGameStarted;

    #region 游戏模式
    private DOTS_GameHandler dotsGameHandler;
    private int ReadySystemCount;
    private bool isGame;
    #endregion


    #region 一些常数
    public Material material_cry_blue;
    /// <summary>
    /// These values are copied from MainManager.Instance when the component is constructed, so
    /// MainManager must exist by then, and later changes there are not picked up.
    /// </summary>
    private int ballisticTime = MainManager.Instance.ballisticTime;
    private float playerPowerSpeed = MainManager.Instance.playerPowerSpeed;
    private float enemyPowerSpeed = MainManager.Instance.enemyPowerSpeed;
    private float playerBallisticPowerSpeed = MainManager.Instance.playerBallisticPowerSpeed;
    private float enemyBallisticPowerSpeed = MainManager.Instance.enemyBallisticPowerSpeed;
    private float gameLoopSpeed = MainManager.Instance.gameLoopSpeed;
    #endregion

    private void Awake()
    {
        Instance = this;

        Application.targetFrameRate = 60;

        ReadySystemCount = 0;
        isGame = false;



        RoleAndBuildManager.Instance.Init(true);
        VFXManager.Instance.Init(true);
        CommandManager.Instance.SendCommand(CommandType_Data.LoadData_Game);
        CommandManager.Instance.SendCommand(CommandType_Data.LoadData_Card);
        CommandManager.Instance.SendCommand(CommandType_Data.LoadData_Player);
        RoleAndBuildManager.Instance.Init(true);
        VFXManager.Instance.Init(true);
        // Map data is requested only when it is not already loaded, using the current map from the
        // game parameters.
        if (!MapManager.isLoadedData)
            CommandManager.Instance.SendCommand(CommandType_Data.LoadData_Map, GameDataManager.gameParam.curMap);

    }

    private void OnEnable()
    {
        InitDotsHandler();
        CommandManager.Instance.SendCommand(CommandType_Game.CreateMap);
        GameStart();
    }

    private void GameStart()
    {
        PlayerManager.Instance.Init();
        TTUIPage.ShowPage<GamePanel>();
        GamePanel.Ins.CountDown(ballisticTime);
        GamePanel.Ins.SetCardNumber(PlayerManager.Instance.GetMe().AtkCardLib.Count);
        //怪物出牌
        foreach (var item in PlayerManager.Instance.Players)
        {
            item.Value.ResendCard(0);
        }

        // GameLoop is scheduled under the key "GameLoop". The game-over handler kills it by that
        // same key, so the two strings must match.
        MUtilsox.Instance.DoBeforeTime("GameLoop", gameLoopSpeed, (int a, int b) =>
        {
            GameLoop();

        }, true, false);

        isGame = true;

        if (GameDataManager.gameParam.isMusic)
        {
            Singleton_Normal<AudioController>.Instance.SoundPlay("StartBell");
        }

        OnGameStarted?.Invoke(this, EventArgs.Empty);
    }

    public void AddPlayerPowerSpeed(float v)
    {
        playerPowerSpeed += v;

        Debug.Log("能量speed：" + playerPowerSpeed);
    }

    private void GameLoop()
    {
        if (!isGame)
            return;

        foreach (var item in PlayerManager.Instance.Players)
        {
            switch (item.Key)
            {
                case PlayeType.Me:

                    break;
                case PlayeType.Enemy:
                    item.Value.AddPower(enemyPowerSpeed);
                    // Only the first hand card is checked: an enemy plays it once its power
                    // reaches that card's cost, e.g. power 3 against cost 3 plays it.
                    if (item.Value.CurPower >= item.Value.HandCards[0].Consume)
                    {
                        item.Value.PlayOneCard(0);
                    }
                    break;
                default:
                    break;
            }
        }

        timeCount++;
        // Once ballisticTime ticks have passed, the counter is held there so the countdown stays
        // at 0, and both power speeds switch to their ballistic values. With ballisticTime 60, the
        // switch happens on the 60th tick.
        if (timeCount >= ballisticTime)
        {
            timeCount = ballisticTime;

            enemyPowerSpeed = enemyBallisticPowerSpeed;
            playerPowerSpeed = playerBallisticPowerSpeed;
        }

        GamePanel.Ins.CountDown(ballisticTime - timeCount);
    }
    int timeCount = 0;

    private void Update()
    {
        if (isGame)
        {
            // The amount works out to playerPowerSpeed * deltaTime / gameLoopSpeed per frame, so
            // the player gains playerPowerSpeed over every gameLoopSpeed seconds of frames. For
            // example, gameLoopSpeed 0.5 at 60 fps adds playerPowerSpeed/30 each frame.
            PlayerManager.Instance.GetMe().AddPower(playerPowerSpeed / (gameLoopSpeed / Time.deltaTime));

            GamePanel.Ins.SetBar(PlayerManager.Instance.GetMe().CurPower);
        }
    }

    public void SetHP(MapBlockType type, RoleData roleData)
    {
        GamePanel.Ins.SetHP(type, roleData);
    }

    private void InitDotsHandler()
    {
        dotsGameHandler = World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<DOTS_GameHandler>();

        dotsGameHandler.SetSystemsEnabled(true);
        // The handler is detached again in OnDestroy.
        dotsGameHandler.OnGameOver += DotsGameHandler_OnGameOver;
    }

    private void OnDestroy()
    {
        Instance = null;

        dotsGameHandler.OnGameOver -= DotsGameHandler_OnGameOver;
    }

    public void DotsGameHandler_OnGameStarted(object sender, EventArgs e)
    {
        // Counts ready notifications. Only the fourth one sets isGame, plays the start bell and
        // raises OnGameStarted; because the test is equality, a fifth call does nothing.
        ReadySystemCount++;
        if (ReadySystemCount == 4)
        {
            isGame = true;

            if (GameDataManager.gameParam.isMusic)
            {
                Singleton_Normal<AudioController>.Instance.SoundPlay("StartBell");
            }

            OnGameStarted?.Invoke(this, EventArgs.Empty);
        }
    }

    private void DotsGameHandler_OnGameOver(object sender, EventArgs e)
    {
        // The args are read as DotsParam_EventArgs, and BoolParam true means the player won.
        var paramArgs = e as DotsParam_EventArgs;

        isGame = false;
        MUtilsox.Instance.KillDoBeforeTime("GameLoop");
        Debug.Log("Game Over! isWin: " + paramArgs.BoolParam);

        if (paramArgs.BoolParam)
        {
            // A win advances the level and wraps back to 1 after the last level, e.g. with
            // LevelCount 10, level 10 becomes 1 and level 4 becomes 5.
            if (GameDataManager.gameParam.curLevel >= MapManager.LevelCount)
            {
                GameDataManager.gameParam.curLevel = 1;
            }
            else
            {
                
                GameDataManager.gameParam.curLevel = GameDataManager.gameParam.curLevel+1;
                
            }
            
            GameDataManager.gameParam.countPass += 1;

            TTUIPage.ShowPage<ScorePanel>(true);


            
        }
        else
        {
            GameDataManager.gameParam.countLost += 1;

            TTUIPage.ShowPage<ScorePanel>(false);
        }

    }
}
