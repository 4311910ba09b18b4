using UnityEngine;

/// <summary>
/// 发送指令的params实体
/// </summary>

/// <summary>
/// Net - 对网络的操作
/// </summary>
public enum CommandType_Net
{ 
    Pasue,//暂停调度
    Resume,//继续调度
}

/// <summary>
/// SYS - 对系统的操作
/// 例如退出游戏，清除缓存等行为
/// </summary>
public enum CommandType_SYS
{ 
    Pasue,//暂停系统
    Resume,//继续系统
    Exit,//退出系统
    ClearCache,//清除系统缓存
}

/// <summary>
/// Game- 游戏操作
/// </summary>
public enum CommandType_Game
{ 
    /// <summary>
    /// Game commands, each sent to start one action in the battle.
    /// </summary>
    GameStart,//开始游戏
    CreateMap,//创建地图格子，所有生成道具，所有
    CreateRole,//创建角色：需要根据target来显示
    CreateMagic,//施放魔法
    SwitchRoadMark,//切换道路路标
    ShowMask_Zone,//创建范围选择蒙板
    MoveMask_Zone,//移动范围选择蒙板
    HideMask_Zone,//隐藏范围选择蒙板

    ShowAllHP,
    HideAllHP,
}

public enum CommandType_Data
{ 
    LoadData_Game,//加载所有数据
    LoadData_Map,//加载地图数据和刷新数据
    LoadData_Card,//加载卡牌数据
    ClearData_Game,//清除整个游戏数据(回到开始界面时)
    LoadData_Player, // 加载玩家数据
}


/// <summary>
/// UI - 对UI的操作
/// </summary>
public enum CommandType_UI
{
    /// <summary>
    /// Open stays up until the user clicks its button, unlike Open_TT.
    /// </summary>
    Open, //打开提示框 - 参数(type/text) - 这个界面不会自动关闭，要等用户点击button后才会消失,用于操作式提示
    Open_TT,//弹出提示
    Close,//关闭所有界面
    ClearAllPanel,//放回上个界面
    Pause,//暂停一切游戏状态
    Resume,//继续游戏
    Reissue,//重新开始游戏
    PlayCard,//提示词-参数： item
    ShowCardInfo,
    HideCardInfo,
}

/// <summary>
/// Other - 其他操作（CommandManager 尚未处理任何一项）
/// </summary>
public enum CommandType_Other
{
    None,
}
