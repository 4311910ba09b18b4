/*
 * Internal ECS component holding per-entity clip animation state. It tracks current and next clip
 * indices, clip length, an unsigned loop count, speed and its scale, an optional random speed
 * range, and wait, delay and trigger timings.
 */
using Unity.Entities;
using Unity.Mathematics;
using Unity.GPUAnimation;

// 早期余留的动画管理器，简单的动画管理，也可以一定程度的随机化动画
internal struct SimpleAnimData : IComponentData
{
    // 动画片段索引
    public int ClipIndex;
    // 下一个动画片段索引
    public int NextClipIndex;
    // 动画片段时长
    public float CurClipLen; 
    // 当前循环次数
    public uint CurLoopCount;
    // 是否循环
    public bool IsLoop;
    public AnimMark curMark;
    // 动画速率
    public float Speed;
    // 动画速率缩放
    public float SpeedScale;

    public bool IsFirstFrame;


    // 动画随机播放速度
    public bool RandomizeStartTime;

    // 随机速度范围
    public float2 RandomizeMinMaxSpeed;
    // 动画播放改变
    public bool IsChangeAnim;
    public float Gap;
    public float Delay;
    public float Trigger;
    public float WaitTime;
    public bool IsInWait;
    public float TargetTimeLen;
    
}
