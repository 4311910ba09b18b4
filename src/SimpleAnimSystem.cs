/*
 * Plays GPU-baked clips per entity, with a start delay, gaps between loops, a queued next clip and
 * timed trigger events. Each frame a parallel job either applies a requested clip change, switches
 * to the queued clip once the current loop ends, or advances GPUAnimationState.Time by DeltaTime ×
 * Speed. Time accumulates across loops instead of wrapping. Loop ends are measured as CurClipLen ×
 * (CurLoopCount + 1). When time passes the clip's trigger time, the job records an OnTriggerEvent.
 * After scheduling, the captured events are raised on the managed onTrigger event.
 */
using System;
using Unity.Burst;
using Unity.Entities;
using Unity.Mathematics;
using Unity.GPUAnimation;

/// <summary>
/// 角色动画
/// </summary>
[UpdateInGroup(typeof(SimulationSystemGroup))]
public class SimpleAnimSystem : SystemBase
{
    /// <summary>
    /// OnUpdate fills only entity and mark. The float, int and bool parameters keep their default
    /// values.
    /// </summary>
    public class DotsParam_TriggerEventArgs : EventArgs
    {
        public Entity entity;
        public AnimMark mark;
        public float FloatParamA;
        public float FloatParamB;
        public int IntParamA;
        public int IntParamB;
        public bool BoolParam;
    }
    public event EventHandler onTrigger;



    /// <summary>
    /// Collects trigger events written from the parallel job, keyed by entityInQueryIndex, for
    /// delivery in CaptureEvents.
    /// </summary>
    public DOTSEvents_SameFrame<OnTriggerEvent> onTriggerEventDots;

    protected override void OnCreate()
    {
        Enabled = true;
        onTriggerEventDots = new DOTSEvents_SameFrame<OnTriggerEvent>(World);
    }

    /// <summary>
    /// ECS的主线程，用于对每一帧进行逻辑操作
    /// </summary>
    [BurstCompile]
    protected override void OnUpdate()
    {
        var DeltaTime = Time.DeltaTime;
        var onTriggerEventDotsTrigger = onTriggerEventDots.GetEventTrigger();
        Entities.WithName("SimpleAnimSystem").ForEach((Entity entity, int entityInQueryIndex, ref SimpleAnimData simple, ref GPUAnimationState animstate) =>
        {
            ref var AnimationClips = ref animstate.AnimationClipSet.Value.Clips;
            // If the current clip index is out of range, the entity is skipped entirely, including
            // any pending change or first-frame setup.
            if (animstate.AnimationClipIndex < AnimationClips.Length)
            {
                //播放动画
                if (simple.IsChangeAnim)
                {
                    animstate.Time = 0.02f;
                    animstate.AnimationClipIndex = simple.ClipIndex;
                    simple.IsChangeAnim = false;
                    simple.CurLoopCount = 0;
                    simple.CurClipLen = AnimationClips[animstate.AnimationClipIndex].AnimationLength;
                    simple.Delay = AnimationClips[animstate.AnimationClipIndex].Delay;
                    simple.Gap = AnimationClips[animstate.AnimationClipIndex].Gap;
                    // A positive TargetTimeLen fits the clip plus its gap into that duration. For
                    // example, length 1, gap 0.5 and target 3 give Speed 0.5. A clip longer than
                    // the target drops its gap: length 2 and target 1.5 give Speed 2 / 1.5 ≈ 1.33.
                    // The value is then reset to 0, so it applies to one clip only.
                    if (simple.TargetTimeLen > 0)
                    {
                        if (simple.CurClipLen > simple.TargetTimeLen)
                        {
                            simple.Gap = 0;
                        }
                        simple.Speed = (simple.CurClipLen + simple.Gap) / simple.TargetTimeLen;
                        simple.TargetTimeLen = 0;
                    }
                    else
                        simple.Speed = AnimationClips[animstate.AnimationClipIndex].Speed * simple.SpeedScale;
                    // Trigger holds the clip time at which the event fires. A value of 0 means no
                    // event.
                    simple.Trigger = AnimationClips[animstate.AnimationClipIndex].FloatParamA;
                    simple.curMark = AnimationClips[animstate.AnimationClipIndex].Mark;
                    simple.IsLoop = AnimationClips[animstate.AnimationClipIndex].LoopMode == AnimLoopType.Loop;
                    simple.IsInWait = false;
                    simple.WaitTime = simple.Delay;
                    // Returning here means time does not advance and triggers do not fire on the
                    // frame of a change. IsFirstFrame is left as it is, so first-frame setup can
                    // still run on the next frame and overwrite this one.
                    return;
                }
                bool isNextClip = false;
                if (simple.NextClipIndex >= 0)//下一个开始
                {
                    // A queued clip waits for the end of the current loop. For example, length 2
                    // and CurLoopCount 1 require Time ≥ 4 and any wait to be finished.
                    if (animstate.Time >= simple.CurClipLen * (simple.CurLoopCount + 1) && simple.WaitTime <= 0)
                    {
                        if (simple.Gap > 0)//有间隔，先进入间隔
                        {
                            // The gap is played once as a wait. Gap is zeroed, so the next time
                            // the condition holds, the switch happens.
                            simple.WaitTime = simple.Gap;
                            simple.Gap = 0;
                        }
                        else//下一个动作开始
                        {
                            simple.ClipIndex = simple.NextClipIndex;
                            simple.NextClipIndex = -1;
                            animstate.Time = 0.02f;
                            animstate.AnimationClipIndex = simple.ClipIndex;
                            simple.CurLoopCount = 0;
                            simple.CurClipLen = AnimationClips[animstate.AnimationClipIndex].AnimationLength;
                            simple.Delay = AnimationClips[animstate.AnimationClipIndex].Delay;
                            simple.Gap = AnimationClips[animstate.AnimationClipIndex].Gap;
                            if (simple.TargetTimeLen > 0)
                            {
                                if (simple.CurClipLen > simple.TargetTimeLen)
                                {
                                    simple.Gap = 0;
                                }
                                simple.Speed = (simple.CurClipLen + simple.Gap) / simple.TargetTimeLen;
                                simple.TargetTimeLen = 0;
                            }
                            else
                                simple.Speed = AnimationClips[animstate.AnimationClipIndex].Speed * simple.SpeedScale;
                            simple.WaitTime = simple.Delay;
                            simple.Trigger = AnimationClips[animstate.AnimationClipIndex].FloatParamA;
                            simple.curMark = AnimationClips[animstate.AnimationClipIndex].Mark;
                            simple.IsLoop = AnimationClips[animstate.AnimationClipIndex].LoopMode == AnimLoopType.Loop;
                            // This flag stops time from advancing and triggers from firing on the
                            // frame of the switch.
                            isNextClip = true;
                        }
                    }

                }
                else if (simple.Gap > 0 && animstate.Time > simple.CurClipLen * (simple.CurLoopCount + 1) && !simple.IsInWait)
                {
                    simple.WaitTime = simple.Gap;
                    simple.IsInWait = true;
                }
                if(!isNextClip)
                {
                    if (!simple.IsFirstFrame)
                    {
                        if (simple.WaitTime <= 0)
                        {
                            // Delay and gap waits count down unscaled DeltaTime, while clip time
                            // is scaled by Speed.
                            animstate.Time += DeltaTime * simple.Speed;
                            if (simple.Trigger > 0 && animstate.Time >= simple.Trigger)
                            {
                                // A looping clip moves Trigger forward by one clip length, so it
                                // fires once per loop. For example, trigger 0.5 and length 2 fire
                                // at 0.5, 2.5 and 4.5. A one-shot clip sets Trigger to 0 so it
                                // does not fire again.
                                if (simple.IsLoop)
                                {
                                    simple.Trigger += simple.CurClipLen;
                                }
                                else
                                {
                                    simple.Trigger = 0;
                                }
                                onTriggerEventDotsTrigger.TriggerEvent(entityInQueryIndex, new OnTriggerEvent
                                {
                                    entity = entity,
                                    mark = simple.curMark
                                });
                            }
                            if (simple.IsInWait)
                            {
                                simple.IsInWait = false;
                                // The loop count rises only here, after a gap wait. With no gap it
                                // stays 0, so loop-end checks keep comparing against one clip
                                // length.
                                simple.CurLoopCount++;
                            }
                        }
                        else
                        {
                            simple.WaitTime -= DeltaTime;
                        }
                    }
                    else
                    {
                        float RandomOffsetMax = 10.0f;
                        // The seed is entityInQueryIndex + 1, because Unity.Mathematics.Random
                        // needs a nonzero seed. The first value is thrown away, and a randomised
                        // start falls within the first loop of the clip, and below 10.
                        var rd = new Unity.Mathematics.Random((uint)(entityInQueryIndex + 1));
                        rd.NextInt();
                        if (simple.RandomizeStartTime)
                        {
                            animstate.Time = rd.NextFloat(0, math.min(RandomOffsetMax, AnimationClips[simple.ClipIndex].AnimationLength));
                        }
                        else
                        {
                            animstate.Time = 0.0f;
                        }
                        // First-frame setup uses simple.ClipIndex and otherwise matches the
                        // clip-change setup above, including the TargetTimeLen speed fitting.
                        animstate.AnimationClipIndex = simple.ClipIndex;
                        simple.IsFirstFrame = false;
                        simple.CurLoopCount = 0;
                        simple.CurClipLen = AnimationClips[animstate.AnimationClipIndex].AnimationLength;
                        simple.Delay = AnimationClips[animstate.AnimationClipIndex].Delay;
                        simple.Gap = AnimationClips[animstate.AnimationClipIndex].Gap;
                        if (simple.TargetTimeLen > 0)
                        {
                            if (simple.CurClipLen > simple.TargetTimeLen)
                            {
                                simple.Gap = 0;
                            }
                            simple.Speed = (simple.CurClipLen + simple.Gap) / simple.TargetTimeLen;
                            simple.TargetTimeLen = 0;
                        }
                        else
                            simple.Speed = AnimationClips[animstate.AnimationClipIndex].Speed * simple.SpeedScale;
                        simple.IsInWait = false;
                        simple.WaitTime = simple.Delay;
                        simple.Trigger = AnimationClips[animstate.AnimationClipIndex].FloatParamA;
                        simple.curMark = AnimationClips[animstate.AnimationClipIndex].Mark;
                        simple.IsLoop = AnimationClips[animstate.AnimationClipIndex].LoopMode == AnimLoopType.Loop;
                    }
                }

            }
        }).ScheduleParallel();

        // Captured events are turned into managed onTrigger calls, passing only the entity and its
        // clip mark.
        onTriggerEventDots.CaptureEvents(onTriggerEventDotsTrigger, Dependency, onEvent =>
        {
            onTrigger?.Invoke(this, new DotsParam_TriggerEventArgs
            {
                entity = onEvent.entity,
                mark = onEvent.mark
            });
        });
    }

    public struct OnTriggerEvent : IComponentData
    {
        public Entity entity;
        public AnimMark mark;
    }

}
