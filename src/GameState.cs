/*
 * Defines a seven-value game phase enum and an ECS component that carries the current phase plus
 * per-level counters and flags. GenerateAuthoringComponent lets the component be set up from a
 * GameObject, while HideInInspector leaves only the state field visible in the Inspector.
 */
using Unity.Entities;
using UnityEngine;

// 状态管理器
public enum GameState
{
    Readying,         // 初始状态
    WaitingToStart,   // 等待开始
    Playing,          // 信使寻路阶段
    Pause,            // 暂停
    WaitToExtra,      // 等地完成剩余角色
    Dead,             // 结算
    GameOver,         // 关卡结束
}

[GenerateAuthoringComponent]
public struct GameStateData : IComponentData
{
    public GameState state;

    [HideInInspector]
    public bool isOnCreateLevel;            // 是否在创建关卡中
    [HideInInspector]
    public int curMapIndex;                 // 当前关卡下标
    [HideInInspector]
    public int curLevelDeadCount;           // 关卡出现死亡角色计数
    [HideInInspector]
    public int curLevelKillCount;           // 关卡出现杀死敌人计数
    [HideInInspector]
    public int curLevelGetBuild;            // 关卡出现获得的建筑计数
}
