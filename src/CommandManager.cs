/*
 * Routes commands from the rest of the game to the managers that carry them out, with one
 * SendCommand overload per command enum. Each overload switches on the value and reads its extra
 * arguments by position from args. A UI PlayCard command is forwarded to the game overload
 * according to the card's type. Init must run before ClearCache is sent, because it creates the
 * queue that Clear_PoolData empties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommandManager : Singleton<CommandManager>
{
    public delegate void CommandFunctionBack(bool isOK, params object[] Param);

    private Queue<object[]> CommandPool_Net;
    /// <summary>
    /// Static, so listeners subscribe without holding the singleton; it is raised with a null
    /// sender and empty args.
    /// </summary>
    public static event EventHandler OnOpen_UI;
    #region 外部调用

    public override void Init()
    {
        base.Init();
        CommandPool_Net = new Queue<object[]>();
    }

    //外界给命令管理组件发命令
    #region 命令

    public void SendCommand(CommandType_SYS CType, params object[] args)
    {
        switch (CType)
        {
            case CommandType_SYS.Pasue:
                Debug.Log("SYSPause" );
                break;
            case CommandType_SYS.ClearCache:
                Clear_PoolData();
                break;
            case CommandType_SYS.Resume:
            case CommandType_SYS.Exit:
                break;
        }
    }

    public void SendCommand(CommandType_Data CType, params object[] args)
    {
        switch (CType)
        {
            case CommandType_Data.LoadData_Game:
                Singleton<GameDataManager>.Instance.loadData();
                // Runs after loadData, so gameParam is non-null here; the time is stamped on every
                // load command, even when loadData returns early because data is already loaded.
                GameDataManager.gameParam.curTime = DateTime.Now.ToString();
                break;
            case CommandType_Data.LoadData_Map:
                // args[0] must be a boxed int; any other type throws InvalidCastException.
                MapManager.LoadMapData((int)args[0]);
                break;
            case CommandType_Data.LoadData_Card:
                CardManager.Instance.Init();
                break;
            case CommandType_Data.ClearData_Game:
                Singleton<GameDataManager>.Instance.clearData();
                break;
            case CommandType_Data.LoadData_Player:
                Singleton<PlayerManager>.Instance.Init();
                break;
        }
    }

    public void SendCommand(CommandType_UI CType, params object[] args)
    {
        switch (CType)
        {
            case CommandType_UI.ClearAllPanel:
                UIManager.Instance.ClearAllPanel();
                break;
            case CommandType_UI.Open:
                // args[0] must be a UIPanelType, and listeners are told only after the panel has
                // been pushed.
                UIManager.Instance.pushPanel((UIPanelType)args[0]);
                OnOpen_UI?.Invoke(null, EventArgs.Empty);
                break;
            case CommandType_UI.Close:
                break;
            case CommandType_UI.PlayCard:
                // args[0] must be a Card, and the whole args array is passed on unchanged, so for
                // a Role card it must also carry a Vector3 and a POR at positions 1 and 2. Card
                // types other than Role and Magic are ignored.
                switch (((Card)args[0]).CType)
                {
                    case CardType.Role:
                        SendCommand(CommandType_Game.CreateRole, args);
                        break;
                    case CardType.Magic:
                        SendCommand(CommandType_Game.CreateMagic, args);
                        break;
                    default:
                        break;
                }

                break;
            case CommandType_UI.Open_TT:
                break;
        }
    }

    public void SendCommand(CommandType_Game CType, params object[] args)
    {
        switch (CType)
        {
            case CommandType_Game.CreateRole:
                // Expects args as Card, Vector3, POR in that order; a shorter array throws
                // IndexOutOfRangeException.
                RoleAndBuildManager.Instance.CreateRole((Card)args[0], (Vector3)args[1], (POR)args[2]);
                break;
            case CommandType_Game.CreateMap:
                MapManager.Instance.CreateMapByCurData();
                break;
            case CommandType_Game.CreateMagic:
                // Expects args as Card, Vector3, POR, like CreateRole.
                CreateMagic((Card)args[0], (Vector3)args[1], (POR)args[2]);
                break;
            case CommandType_Game.ShowMask_Zone:
                // args: position, range (then the card type and side, which the marker does not use).
                HideMaskZone();
                maskZone = VFXManager.Instance.PlayVFX("MaskZone", (Vector3)args[0], Unity.Mathematics.quaternion.identity, Convert.ToSingle(args[1]));
                break;
            case CommandType_Game.MoveMask_Zone:
                if (maskZone != null) maskZone.transform.position = (Vector3)args[0];
                break;
            case CommandType_Game.HideMask_Zone:
                HideMaskZone();
                break;
        }
    }

    // 范围选择蒙板：玩家选择施放位置时看到的范围标记
    private GameObject maskZone;

    private void HideMaskZone()
    {
        if (maskZone != null) UnityEngine.Object.Destroy(maskZone);
        maskZone = null;
    }

    /// <summary>
    /// Applies each MagicData of the card's MagicCard models: hand and energy effects on the
    /// caster's player, unit stats through SkillSpawnerSystem.
    /// </summary>
    private void CreateMagic(Card card, Vector3 pos, POR por)
    {
        Player caster = PlayerManager.Instance.GetPlayer(por == POR.Player ? PlayeType.Me : PlayeType.Enemy);
        foreach (var item in card.Modles)
        {
            if (!(item is MagicCard magic) || magic.MagicDatas == null) continue;
            foreach (MagicData data in magic.MagicDatas)
            {
                switch (data.DataType)
                {
                    case CardDataType.ResendCard:
                        // Redeals on the next tween update, once PlayOneCard has taken the played
                        // card out of the hand and drawn its replacement.
                        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0f, (count, max) => caster.ResendCard(0));
                        break;
                    case CardDataType.TakeOneCard:
                        // The player's hand has four slots; the played card still holds one here.
                        if (por != POR.Player || caster.HandCards.Count < 4) caster.SendOneCard();
                        break;
                    case CardDataType.Power:
                        caster.AddPower(data.CurVaule);
                        break;
                    case CardDataType.PowerResume:
                        if (por == POR.Player && GameManager.Instance != null) GameManager.Instance.AddPlayerPowerSpeed(data.CurVaule);
                        break;
                    case CardDataType.PowerMaxNum:
                        // Player.AddPower caps energy at a fixed 10; there is no cap to raise.
                        break;
                    default:
                        SkillSpawnerSystem.Instance.ApplyMagic(data, pos, por);
                        break;
                }
            }
        }
    }

    public void SendCommand(CommandType_Other CType, params object[] args)
    {
        switch (CType)
        {
        }
    }
    #endregion

    #endregion

    #region 清除缓存

    public void Clear_PoolData()
    {
        CommandPool_Net.Clear();
    }
    #endregion
}
