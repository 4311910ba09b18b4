/*
 * Holds the player's settings and progress in one static _gameData object and persists it with
 * Easy Save 3 under the fixed key _gameData.name. loadData fills gameParam once, from the saved
 * key when present or from defaults otherwise. It then overwrites the language with the system
 * language and makes sure the three card lists are non-null. writeData saves only after a load,
 * and clearData deletes the default save file and nulls gameParam so the next loadData starts from
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GameDataManager : Singleton<GameDataManager>
{
    /// <summary>
    /// Null until loadData runs; every method here checks it before use, and after the first load,
    /// further loadData calls return without reading the save again.
    /// </summary>
    public static _gameData gameParam = null;
    public class _gameData
    {
        //operation
        public string language = "CN";//语言
        public string version = "1.0.0";//版本号
        public bool isMusic = true;//音乐开关
        public bool isSound = true; //音效开关
        public bool isShock = false; //振动开关
        public bool isFirst = true; //第一次游戏
        public bool isHD = true; //高清
        public bool isFirstRestart = true; //第一次动作
        public bool isFirstTurnTable = true; //第一次游戏
        public bool isAccept = true; //判断玩家是否同意政策
        public bool isShowAds = true; //是否已经展示过广告
        public int GuidId = 0;
        public bool nightMode = false;

        
        public List<int> normalGuid = new List<int>() {0, 0, 0, 0};

        public int curScene = 1; //当前场景
        public int curLevel = 1;
        public bool isGame = false; //是否正在战斗

        public int curMap;
        public string GameMode = "Level";

        public bool hasNew = true; //是否获得新卡牌
        public int curGolden = 0; //当前关卡的金币数
        public int RateTime = 0; //当前游戏次数
        public float giftTime = 0;//礼包间隔
        public string curGiftTime = "null";//当前礼包时间
        public string curTime = "null"; //当前时间

        public int playTime = 0; //游戏时间间隔
        public int dayNum = 0; // 今日玩过游戏的次数
        public int countLost=0;  //消灭敌军次数统计
        public int countPass=0;  //通关次数统计
        public int adsTime = 0;//激励广告倒数时间 
        public int countGold=0; //关卡内金币获取统计
        public int resetTime=0; //战场重开
        public int gamePlayNum=0;//游戏次数
        public int onlevelLostCount=0;//使用原野对抗次数
        /// <summary>
        /// Left null by the constructor; loadData replaces null with an empty list, including when
        /// a loaded save has no value for these lists.
        /// </summary>
        public List<string> cardsAtk;//攻击卡牌
        public List<string> cardsLib;//牌库
        public List<string> cardsGame;
        public int PlayerHP = 20;

        public Dictionary<int, int[]> LevelRandomArr = new Dictionary<int, int[]>();
        public Dictionary<int, int[]> OperationArr = new Dictionary<int, int[]>();
        public Dictionary<int, string> NextTargetArr = new Dictionary<int, string>();

        /// <summary>
        /// Shared key for saving, loading and the existence check; changing it means existing saves
        /// are no longer found and loadData falls back to defaults.
        /// </summary>
        public static string name = "ChickenSquad"; //数据存储(名字固定的)
        
        /**
        * 获取指定属性的值
        *
        * @method getValue
        * @param {String} propertyName 要获得值的属性名
        * @return {Object} 属性的值
        */
        public object GetValue(string propertyName) 
        {  
            if (gameParam == null)
            { 
                return null;
            }

            // Looks up a public field of gameParam by exact, case-sensitive name through
            // reflection, not of the instance it is called on. It returns null when nothing is
            // loaded or no field matches, so a null result can also mean the field holds null. For
            // example, GetValue("curLevel") on fresh defaults returns a boxed 1.
            FieldInfo[] fieldInfos = gameParam.GetType().GetFields();
            foreach (FieldInfo f in fieldInfos)
            {
                if (f.Name == propertyName)
                {
                    return f.GetValue(gameParam);
                }
            }

            return null;
        }
    }//玩家游戏数据

    public void writeData()
    {
        if (gameParam == null)
        {
            return;
        }
        ES3.Save(_gameData.name, gameParam);
    }
    public void loadData()
    {
        if (gameParam != null)
        {
            return;
        }
        if (ES3.KeyExists(_gameData.name) )  //判断数据是否存在
        {
            gameParam = ES3.Load<_gameData>(_gameData.name);   //加载数据到游戏对象
            
        }
        else
        {
            gameParam = new _gameData();
        }
        // Applied after every first load, so a language stored in the save never survives into a
        // session.
        gameParam.language = MUtilsox.Instance.getSysLanguage(); 

        if (gameParam.cardsLib == null)
        {
            gameParam.cardsLib = new List<string>();
        }
        if (gameParam.cardsAtk == null)
        {
            gameParam.cardsAtk = new List<string>();
        }
        if (gameParam.cardsGame == null)
        {
            gameParam.cardsGame = new List<string>();
        }
    }

    public void clearData()
    {
        // Deletes the whole default ES3 file, not just this key; the next loadData then starts
        // from new _gameData().
        ES3.DeleteFile();
        gameParam = null;
    }
}
