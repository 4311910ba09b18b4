using Unity.Entities;
using Unity.Mathematics;
using Unity.Collections;
using UnityEngine;

// 角色 建筑 表现组件
public struct RoleAndBuildEXConfig : IComponentData
{
    // 是不是角色，为否，则是建筑
    public bool IsRole;

    /* 阴影 */
    // 是否展示阴影 有些单位没有
    public bool OpenShadow;
    // 阴影的缩放值
    public float ShadowScale;
    // 阴影的偏移位置
    public float3 ShadowOffset;

    /* 建模 */
    // 角色类文件名
    public FixedString32 TypeName;
    // 大小：左右，高度，前后
    public float3 Size;

    /*  攻击特效 */
    // 特效类型名字
    public FixedString32 AtkVFX;
    // 缩放值
    public float AtkScale;
    // 旋转值
    public float AtkRot;
    // 偏移值
    public float3 AtkOffset;

    /*  死亡特效 */
    // 特效类型名字
    public FixedString32 DeathVFX;
    // 缩放值
    public float DeathScale;
    // 旋转值
    public float DeathRot;
    // 偏移值
    public float3 DeathOffset;


    /* 子弹特效 */
    // 特效类型名字
    public FixedString32 BulletVFX;
    // 子弹类型
    public BulletMoveType BMoveType;
    // 缩放值
    public float BulletScale;
    // 偏移值
    public float3 BulletOffset;
    // 子弹特效重力作用下的自身旋转
    public float BulletRot;

    // 子弹特效发射 Y 旋转（如果为散弹这是中心值）
    public float BulletShootRot;
    // 子弹特效发射速度
    public float BulletShootSpeed;

    /*  命中特效 */
    // 特效类型名字
    public FixedString32 HitVFX;
    // 缩放值
    public float HitScale;
    // 旋转值
    public float HitRot;
    // 偏移值
    public float3 HitOffset;

    // AOE攻击的散射大小
    public float HitZone;
}
