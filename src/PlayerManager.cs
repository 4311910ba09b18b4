/*
 * Singleton that creates one Player per side in Init and fills their decks. Me gets the cards
 * listed in gameParam.cardsGame; Enemy gets the CardGroupLib entry keyed by the level number minus
 * one, as a string. Other code reaches the players through GetMe or GetPlayer.
 */
using System.Collections.Generic;
using UnityEngine;


public class PlayerManager : Singleton<PlayerManager>
{
    private Dictionary<PlayeType, Player> _players;
    #region  ==============属性=================
    public Dictionary<PlayeType, Player> Players
    {
        get => _players;
    }
    #endregion
    public override void Init()
    {
        _players = new Dictionary<PlayeType, Player>()
        {
            {PlayeType.Me ,new Player(PlayeType.Me) },
            {PlayeType.Enemy ,new Player(PlayeType.Enemy) },
        };
        InitPlayerCardLib();
    }
    /// <summary>
    /// 初始化玩家的卡组
    /// </summary>
    private void InitPlayerCardLib()
    {

        foreach (var item in _players)
        {
            switch (item.Key)
            {
                case PlayeType.Me:
                    //设置玩家卡组
                    item.Value.SetCardToLib(CardManager.Instance.GetCards(GameDataManager.gameParam.cardsGame));
                    break;
                case PlayeType.Enemy:
                    // The stored level is clamped to LevelCount before the lookup, e.g. LevelCount
                    // 5 and curLevel 7 give curLevel 5 and key "4".
                    if (GameDataManager.gameParam.curLevel > MapManager.LevelCount)
                    {
                        GameDataManager.gameParam.curLevel = MapManager.LevelCount;
                    }
                    //设置敌人卡组
                    item.Value.SetCardToLib(CardManager.Instance.CardGroupLib[(GameDataManager.gameParam.curLevel - 1).ToString()]);
                    break;
                default:
                    break;
            }
        }

    }
    /// <summary>
    /// 获得玩家
    /// </summary>
    /// <returns></returns>

    public Player GetMe()
    {
        return _players[PlayeType.Me];
    }
    /// <summary>
    /// 获得玩家
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public Player GetPlayer(PlayeType type)
    {
        // A type missing from the dictionary makes the indexer throw KeyNotFoundException; this
        // branch covers only a key stored with a null value.
        if (_players[type] == null)
        {
            Debug.Log("没有找到玩家");
            return null;
        }
        return _players[type];
    }
}
