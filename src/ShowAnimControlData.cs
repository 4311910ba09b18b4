/*
 * Command component carrying a target entity, the control action, and one int and one float
 * parameter for that action.
 */
using Unity.Entities;
using UnityEngine;

// 模型控制参数
public enum ShowAnimControlType
{
    Change_Anim,        // 改变动画
    Change_Scale,       // 改变缩放
    Remove,             // 移除
    ChangeAnim,         // 改变动画，但是不改变速率
}

// 控制建筑改变模型 播放动画
public struct ShowAnimControlData : IComponentData
{
    public ShowAnimControlType controlType;
    public Entity entity;
    public int paramInt;
    public float paramFloat;
}
