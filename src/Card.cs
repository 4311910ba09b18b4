/*
 * Plain data shapes for cards, card models and card groups read from JSON with Newtonsoft.Json.
 * Enum fields marked with StringEnumConverter are read and written as enum names rather than
 * numbers. A Card's Modles list holds one entry per model, and CardManager turns each raw entry
 * into a RoleCard, MagicCard or HeroCard.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using UnityEngine.UI;

#region 单卡牌数据

[Serializable]
public class Card
{
    /// <summary>
    /// Four integer segments joined by '-' in the order type, ID, quality, star; CardManager parses
    /// it that way and keys its library by it.
    /// </summary>
    public string CID; //标识作用
    public int Version; //存储版本
    [JsonConverter(typeof(StringEnumConverter))]
    public CardType CType; //类型

    [JsonConverter(typeof(StringEnumConverter))]
    public QualityType Quality; //卡牌品质

    [JsonConverter(typeof(StringEnumConverter))]
    public StarType Star;

    public string CName; //展示名称
    public string CTextDict; //描述
    public bool IsLock; //是否锁定状态
    public int CPirce; //强化价格 目前没用到
    public float Consume; //消耗的圣水
    public GameObject CardObj; //卡牌封装物体
    /// <summary>
    /// CardManager strips the Assets/Resources/ prefix and everything from the first dot before
    /// loading the sprite.
    /// </summary>
    public string IconPath; //icon的相对路径 前面需要加上Assets/Resources/
    //重点部分反序列话
    //卡牌参数
    public Dictionary<string, float[]> LevelParams; //开发用数据分析 配置目前参数 远程记 
    /// <summary>
    /// Before CardManager converts it, each entry is a raw JSON object. Afterwards it is a model
    /// instance, or null when none of RoleID, SkillID or HeroID appears in its text.
    /// </summary>
    public List<object> Modles;
}
#endregion

#region 卡牌模型

[Serializable]
public class RoleCard
{
    public bool isBuild; //是否建筑
    public string roleType;
    [JsonConverter(typeof(StringEnumConverter))]
    public AtkType bulletType;
    public string RoleID;
    public int RoleNum;
    public float HP = 1;
    public float Damage = 1;
    public float Defense;
    public float AttackRange = 1;
    public float EyeRange = 1;
    public float AttackSpeed;
    public float CritRate = 0.05f;
    public float MoveSpeed=1;
    public float shootGap;
    public float shootDelay;
}

[Serializable]
public class MagicCard
{
    [JsonConverter(typeof(StringEnumConverter))]
    public MagicType Type;
    public string SkillID;
    public List<MagicData> MagicDatas;
}

[Serializable]
public class MagicData
{
    [JsonConverter(typeof(StringEnumConverter))]
    public CardDataType DataType;
    [JsonConverter(typeof(StringEnumConverter))]
    public ApplyType applyType;
    public float Duration;
    public float Range;
    public float CurVaule;
    public string SecondParam;
}

[Serializable]
public class HeroCard
{
    public int HeroID;
}
#endregion

#region 默认状态卡数据

public class DefauleCardData
{
    public string ID;
    public string CSID;
}

#endregion

#region 卡牌组数据

[Serializable]
public class CardGroup
{
    public string CSID ;
    public string CSName;
    public int Version;
    public CardGroupType CSType;
    public string CText;
    public Image Icon;
    public List<string> CIDList;
}
#endregion
