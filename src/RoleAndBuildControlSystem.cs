/*
 * Drives the per-frame behaviour of roles and buildings in an ECS world. On each Playing frame it
 * takes a snapshot of every targetable entity and runs a target-finding pass that writes
 * RangeJudgeData. A role pass then turns those range results into state changes, movement,
 * rotation and animation clip requests, and further passes run for Tag_Build and Tag_Build_weapon
 * entities. The four passes are chained, each scheduled after the one before, so every later pass
 * sees the RangeJudgeData written this frame. Collider removal and destruction go through the
 * end-of-simulation command buffer, and death and building-attack records are collected through
 * DOTSEvents_SameFrame channels and raised again as the C# events onDead and onAttack_build.
 */
using System;
using Unity;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Physics;
using Unity.Rendering;
using Unity.Transforms;
using UnityEngine;
using Random = Unity.Mathematics.Random;

/// <summary>
/// 角色行为系统，管理角色状态和行为，做简单的预测和决策
/// </summary>
[UpdateInGroup(typeof(SimulationSystemGroup))]
public partial class RoleAndBuildControlSystem : SystemBase
{
    // define an event hand;
    public event EventHandler onDead;
    /// <summary>
    /// Managed events that listeners subscribe to. OnUpdate raises onDead with
    /// DotsRoleDead_EventArgs and onAttack_build with DotsBuildAttack_EventArgs, built from records
    /// captured from the jobs, and only when a subscriber exists.
    /// </summary>
    public event EventHandler onAttack_build;

    //方向向量
    private float3 UPZ = new float3(0, 0, 1);
    /// <summary>
    /// UPZ is the local forward axis: rotating it by an entity's rotation gives the facing
    /// direction used as the velocity direction. DownY is the velocity given to a dead role in its
    /// last second so that it sinks.
    /// </summary>
    private float3 DownY = new float3(0, -1, 0);

    /// <summary>
    /// Source of the parallel command buffers. Every job that records into one must register its
    /// handle with AddJobHandleForProducer so that playback waits for it.
    /// </summary>
    private EndSimulationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    /// <summary>
    /// Selects the candidates for the target search: entities that carry range, role and position
    /// data, minus those tagged Tag_Remove.
    /// </summary>
    private EntityQuery targetQuery;

    /// <summary>
    /// Created once in OnCreate. Each frame a trigger is taken from each channel, handed to the
    /// jobs, and passed back to CaptureEvents together with the combined job handle.
    /// </summary>
    public DOTSEvents_SameFrame<OnDeadEvent> onDeadEventDots;
    public DOTSEvents_SameFrame<onAttack_buildEvent> onAttack_buildEventDots;

    //事件结构体定义
    public struct OnDeadEvent : IComponentData
    {
        /// <summary>
        /// Set to 0 by the role job for a dying role.
        /// </summary>
        public int eventType;
        /// <summary>
        /// Not set by the role job, so role deaths carry this field's default value.
        /// </summary>
        public MapBlockType buildType;
        public FixedString32 roleType;
        public float3 pos;

        /// <summary>
        /// The dying entity. The role job destroys it only when its RemoveTime countdown runs out,
        /// not in the frame the event is raised.
        /// </summary>
        public Entity entity;
    }

    /// <summary>
    /// Payload for onAttack_build. Unlike OnDeadEvent, its buildType is a FixedString32, and it is
    /// copied field by field into DotsBuildAttack_EventArgs.
    /// </summary>
    public struct onAttack_buildEvent : IComponentData
    {
        public Entity entity;
        public FixedString32 buildType;
        public float3 pos;
    }


    /// <summary>
    /// Runs once at creation and sets up the query, the command buffer source and the two event
    /// channels.
    /// </summary>
    protected override void OnCreate()
    {
        // With Enabled false, the system's OnUpdate does not run until some other code sets
        // Enabled to true.
        Enabled = false;

        // GetOrCreate lets this work whether or not the buffer system already exists in World.
        m_EntityCommandBufferSystem = World
            .GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();

        // OnUpdate reads this same component set into parallel arrays, so the query must include
        // every component the snapshot copies.
        targetQuery = GetEntityQuery(new[]
            {
                ComponentType.ReadOnly<RangeJudgeData>(),
                ComponentType.ReadOnly<RoleData>(),
                ComponentType.ReadOnly<Translation>(), ComponentType.Exclude<Tag_Remove>(),
            }
        );

        // Both channels are bound to this World; the triggers they hand out are what the jobs
        // write through.
        onDeadEventDots = new DOTSEvents_SameFrame<OnDeadEvent>(World);
        onAttack_buildEventDots = new DOTSEvents_SameFrame<onAttack_buildEvent>(World);
    }

    /// <summary>
    /// Per-frame entry point, and the order of steps matters. The find pass must finish before
    /// roles read RangeJudgeData, and events can be captured only after every job that triggers
    /// them is included in Dependency.
    /// </summary>
    protected override void OnUpdate()
    {
        // Both singletons are required. The game state gates the update, and WaypointPrefData
        // supplies the waypoint blob the role job reads; GetSingleton would throw later without
        // it.
        if (!HasSingleton<GameStateData>()) return;
        if (!HasSingleton<WaypointPrefData>()) return;

        // Only Playing continues. Every other state, including any value not listed, returns with
        // no jobs scheduled.
        GameState state = GetSingleton<GameStateData>().state;
        switch (state)
        {
            case GameState.Playing:
                break;
            case GameState.Pause:
                return;
            case GameState.WaitToExtra:
                return;
            case GameState.Dead:
                return;
            case GameState.GameOver:
                return;
            default:
                return;
        }


        // Triggers are taken before scheduling so the same trigger can be placed into each job
        // struct and later matched in CaptureEvents.
        var onEventDotsTrigger = onDeadEventDots.GetEventTrigger();
        var onAttack_buildDotsTrigger = onAttack_buildEventDots.GetEventTrigger();


        //构造一个用于寻找目标的临时列表
        var targetEntityArray = targetQuery.ToEntityArray(Allocator.TempJob);
        // The three component arrays come from the same query as the entity array, so index i in
        // each one describes the same entity. The copy loop depends on that.
        var targetTranslationArray = targetQuery.ToComponentDataArray<Translation>(Allocator.TempJob);
        var targetRoleDataArray = targetQuery.ToComponentDataArray<RoleData>(Allocator.TempJob);
        var targetRangeJudgeDataArray = targetQuery.ToComponentDataArray<RangeJudgeData>(Allocator.TempJob);
        // Allocated as Persistent because it outlives this method; it is freed by the Dispose
        // scheduled after the find pass.
        NativeArray<EntityWithPosition> targetEntityWithPosArray =
            new NativeArray<EntityWithPosition>(targetEntityArray.Length, Allocator.Persistent);

        // Flattens each target into one struct so the find pass reads only this array and needs no
        // component lookups. For example, a candidate at (3,0,4) with Por Enemy and CanbeFound
        // true becomes one element holding those values.
        for (int i = 0; i < targetEntityArray.Length; i++)
        {
            targetEntityWithPosArray[i] = new EntityWithPosition
            {
                entity = targetEntityArray[i],
                position = targetTranslationArray[i].Value,
                Por = targetRoleDataArray[i].Por,
                CanbeFound = targetRangeJudgeDataArray[i].CanbeFound
            };
        }

        // The source arrays are no longer needed once copied, so they are released on the main
        // thread right away.
        targetEntityArray.Dispose();
        targetTranslationArray.Dispose();
        targetRoleDataArray.Dispose();
        targetRangeJudgeDataArray.Dispose();

        // The struct is only a container here. Its Execute is called from inside the ForEach
        // lambda below, so every parallel chunk reads the same snapshot array.
        FindTargetJob findTargetJob = new FindTargetJob
        {
            targetArray = targetEntityWithPosArray,
        };

        //对于场景物体，寻找一个目标角色
        JobHandle Handle01 = Entities.WithAll<Tag_Inited>().WithAny<Tag_Build, Tag_Build_weapon, Tag_Role>().ForEach(
            (ref RangeJudgeData judgeData,
                in RoleData roleData, in Translation translation) =>
            {
                // Runs for every initialized role, building or weapon building. Each entity writes
                // only its own RangeJudgeData, so entities never write each other's data.
                findTargetJob.Execute(ref judgeData, roleData, translation);
            }).ScheduleParallel(Dependency);
        // Disposal is chained to Handle01, so the array is released only after every find
        // iteration has read it.
        Handle01 = targetEntityWithPosArray.Dispose(Handle01);


        //角色行为系统
        RoleControlJob roleControlJob = new RoleControlJob
        {
            entityCommandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter(),
            onEventDotsTrigger = onEventDotsTrigger,
            deltaTime = Time.DeltaTime,
            upZ = UPZ,
            downY = DownY,
            random = new Random((uint)(UnityEngine.Random.value * 1000)+1),
            waypointData = GetSingleton<WaypointPrefData>()
                .waypointBlobAssetRef,
            roadSignDirData = (HasSingleton<RoadSignDirData>())
                ? GetSingleton<RoadSignDirData>()
                : new RoadSignDirData(),
        };
        // The role job is built fresh each frame with this frame's deltaTime and a new command
        // buffer. Its seed is (uint)(UnityEngine.Random.value * 1000) + 1, which lies in 1..1001
        // and so is never the zero that Unity.Mathematics.Random rejects. If no RoadSignDirData
        // singleton exists, a default-constructed one is passed instead. The job is scheduled
        // after Handle01 so roles read the RangeJudgeData written this frame.
        JobHandle Handle02 = Entities.WithAll<Tag_Inited, Tag_Role>().ForEach((
            int entityInQueryIndex, Entity entity,
            ref SimpleAnimData simpleAnim,
            ref PhysicsVelocity physicsVelocity, ref RoleData roleData,
            ref Rotation rotation, ref Translation translation,
            in RangeJudgeData rangeJudge
        ) =>
        {
            roleControlJob.Execute(entityInQueryIndex, entity, ref simpleAnim, ref physicsVelocity,
                ref roleData, ref rotation, ref translation, rangeJudge);
        }).
            ScheduleParallel(Handle01);
        // Makes the command buffer system wait for this job before playing back the collider
        // removals and destructions it records.
        m_EntityCommandBufferSystem.AddJobHandleForProducer(Handle02);


        //建筑行为系统
        BuildControlJob buildControlJob = new BuildControlJob
        {
            entityCommandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter(),
            onEventDotsTrigger = onEventDotsTrigger,
            onAttack_buildDotsTrigger = onAttack_buildDotsTrigger,
            deltaTime = Time.DeltaTime,
            upZ = UPZ,
            downY = DownY,
            random = new Random((uint)(UnityEngine.Random.value * 1000) + 1)
        };
        // Scheduled after Handle02, so building passes start only after roles finish; the role,
        // building and weapon passes run one after another rather than side by side.
        JobHandle Handle03 = Entities.WithAll<Tag_Inited, Tag_Build>().
            ForEach((int entityInQueryIndex, Entity entity,
                    ref RoleData roleData, ref Translation translation, ref Rotation rotation,
                    ref DynamicBuffer<LinkedEntityGroup> linkedEntityGroups,
                    in RangeJudgeData rangeJudge)
                    =>
                {
                    buildControlJob.Execute(entityInQueryIndex, entity, ref roleData,
                        ref translation, ref rotation,
                        ref linkedEntityGroups,
                        rangeJudge);
                }).
            ScheduleParallel(Handle02);
        // Registered for the same reason as the role job: its buffer must not be played back
        // before the job completes.
        m_EntityCommandBufferSystem.AddJobHandleForProducer(Handle03);


        // Same setup as the building job, with its own command buffer and its own seed in 1..1001.
        Build_weaponControlJob build_weaponControlJob = new Build_weaponControlJob
        {
            entityCommandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter(),
            onEventDotsTrigger = onEventDotsTrigger,
            onAttack_buildDotsTrigger = onAttack_buildDotsTrigger,
            deltaTime = Time.DeltaTime,
            upZ = UPZ,
            downY = DownY,
            random = new Random((uint)(UnityEngine.Random.value * 1000) + 1)
        };
        // Chained after Handle03. This query also reads and writes NonUniformScale on top of the
        // shared role data.
        JobHandle Handle04 = Entities.WithAll<Tag_Inited, Tag_Build_weapon>().
            ForEach((int entityInQueryIndex, Entity entity,
                    ref RoleData roleData, ref Translation translation,
                    ref Rotation rotation, ref NonUniformScale nonUniformScale,in RangeJudgeData rangeJudge) =>
                {
                    build_weaponControlJob.Execute(entityInQueryIndex, entity, ref roleData, ref translation,
                        ref rotation, ref nonUniformScale,
                        rangeJudge);
                }).
            ScheduleParallel(Handle03);
        // Last producer registration; all three buffers created this frame play back at the
        // end-of-simulation point.
        m_EntityCommandBufferSystem.AddJobHandleForProducer(Handle04);
        
        // Each handle already depends on the previous one, so combining all four gives the same
        // completion point as Handle04. The array exists only to pass the handles to
        // CombineDependencies and is freed right after.
        NativeArray<JobHandle> handlArray = new NativeArray<JobHandle>(4,Allocator.Persistent);
        handlArray[0] = Handle01;
        handlArray[1] = Handle02;
        handlArray[2] = Handle03;
        handlArray[3] = Handle04;
        Dependency = JobHandle.CombineDependencies(handlArray);
        handlArray.Dispose();


        // Capture receives the trigger the jobs wrote through and the combined Dependency, so it
        // reads events only after every job that may trigger them. The lambda turns each record
        // into DotsRoleDead_EventArgs and raises onDead.
        onDeadEventDots.CaptureEvents(
            onEventDotsTrigger,
            Dependency,
            (OnDeadEvent onEvent) =>
            {
                onDead?.Invoke(this, new DotsRoleDead_EventArgs
                {
                    eventType = onEvent.eventType,
                    buildType = onEvent.buildType,
                    roleType = onEvent.roleType,
                    pos = onEvent.pos,
                    entity = onEvent.entity,
                });
            }
        );

        // Same pattern for building-attack records, which are mapped into
        // DotsBuildAttack_EventArgs; no eventType is carried for this kind.
        onAttack_buildEventDots.CaptureEvents(
            onAttack_buildDotsTrigger,
            Dependency,
            (onAttack_buildEvent onEvent) =>
            {
                onAttack_build?.Invoke(this, new DotsBuildAttack_EventArgs
                {
                    buildType = onEvent.buildType,
                    pos = onEvent.pos,
                    entity = onEvent.entity,
                });
            }
        );
    }

    //角色行为
    [BurstCompile, ExcludeComponent(typeof(Tag_Remove))]
    private struct RoleControlJob
    {
        /// <summary>
        /// All fields are filled once per frame in OnUpdate. The command buffer writer and the
        /// event trigger take entityInQueryIndex as their sort key, so parallel writes play back in
        /// a deterministic order.
        /// </summary>
        public EntityCommandBuffer.ParallelWriter entityCommandBuffer;
        public DOTSEvents_SameFrame<OnDeadEvent>.EventTrigger onEventDotsTrigger;

        /// <summary>
        /// Blob that holds one waypoint array per road and per fork; JudgeToNextWP picks one by
        /// RoleData.RoadIndex.
        /// </summary>
        [ReadOnly] public BlobAssetReference<WayPointBlobAsset> waypointData;
        public float deltaTime;
        public float3 upZ;
        public float3 downY;

        /// <summary>
        /// Current junction settings. roadSign1Dir and roadSign2Dir decide which fork a Player role
        /// takes at the end of road01 and road02, and whether Enemy roles enter forks at all.
        /// </summary>
        public RoadSignDirData roadSignDirData;

        /// <summary>
        /// Seeded in OnUpdate; the Execute path here does not draw from it.
        /// </summary>
        public Random random;

        /// <summary>
        /// Per-role frame step in three stages. A death check comes first, then a transition stage
        /// maps the find pass's range result onto RoleData.State, then a behaviour stage sets
        /// rotation and velocity for the resulting state. Clip choices are held in two locals and
        /// written to SimpleAnimData only at the end, so a later stage can override an earlier one
        /// within the same frame.
        /// </summary>
        public void Execute(int entityInQueryIndex, Entity entity,
            ref SimpleAnimData simpleAnim,
            ref PhysicsVelocity physicsVelocity,
            ref RoleData roleData,
            ref Rotation rotation,
            ref Translation translation,
            in RangeJudgeData rangeJudge)
        {
            // Starts from the current clips; any stage below may replace them, and the final
            // comparison writes only real changes. In this job clip 0 goes with Idle, 1 with Run
            // and Follow, 2 with Attack and 3 with death.
            int nextClip = simpleAnim.ClipIndex;
            int nextNextClip = simpleAnim.NextClipIndex;

            //生命为0，则开始死亡流程
            if (roleData.HP <= 0 && roleData.State != RoleState.Dead)
            {
                // Fires only once: the State != Dead guard stops a role that is already dying from
                // restarting its countdown or raising a second event.
                nextClip = 3;
                nextNextClip = -1;
                // Countdown used by the Dead case below. The role sinks during its last second and
                // is destroyed when the countdown reaches zero, 3.5 seconds after death.
                roleData.RemoveTime = 3.5f;
                roleData.State = RoleState.Dead;
                // Multiplying by zero stops both linear and angular motion in the same frame.
                physicsVelocity.Linear *= 0;
                physicsVelocity.Angular *= 0;
                // Recorded in the command buffer, so the collider is removed only when the buffer
                // plays back, not immediately.
                entityCommandBuffer.RemoveComponent<PhysicsCollider>(entityInQueryIndex, entity);
                // Keyed by entityInQueryIndex like the command buffer. The recorded position is
                // where the role stood when its HP ran out.
                onEventDotsTrigger.TriggerEvent(entityInQueryIndex, new OnDeadEvent
                {
                    eventType = 0, roleType = roleData.RType, pos = translation.Value, entity = entity
                });
            }


            //如果角色没有死亡
            if (roleData.State != RoleState.Dead)
            {
                //统一盒子矮的问题
                translation.Value.y = 0;

                //第一梯队行为，无论角色当前在移动还是还是攻击
                //1清除目标（出视野）
                //2发现目标（进视野）
                //3进入攻击范围（进攻击范围）
                switch (rangeJudge.Type)
                {
                    // This switch is skipped for dead roles, which is also why their height is no
                    // longer pinned to y = 0 and the Dead case's sink velocity can take effect.
                    // Init and Stop roles have no transitions here.
                    case RangeType.Out:
                    {
                        // The target is lost; any state not listed keeps its value.
                        switch (roleData.State)
                        {
                            // Only Forward roles return to Run. A Patrol role stays in Follow,
                            // where the Follow case walks it back to OrgPos while the range is
                            // Out.
                            case RoleState.Follow:
                            {
                                //移动型角色丢失目标后，继续沿路线跑动
                                if (rangeJudge.AType == ActionType.Forward)
                                {
                                    roleData.State = RoleState.Run;
                                }

                                break;
                            }
                            // Leaving an attack queues clip 1 as the next clip instead of
                            // switching at once, so the attack clip stays current.
                            case RoleState.Attack:
                                roleData.State = RoleState.Run;
                                nextNextClip = 1;
                                break;
                        }

                        break;
                    }
                    // A target is seen but is not in attack range; all three listed states become
                    // Follow.
                    case RangeType.InEye:

                        switch (roleData.State)
                        {
                            // From Idle the run clip starts at once. A Run role already uses clip
                            // 1, and from Attack clip 1 is only queued as the next clip.
                            case RoleState.Idle:
                                roleData.State = RoleState.Follow;
                                nextClip = 1;
                                break;
                            case RoleState.Run:
                                roleData.State = RoleState.Follow;
                                break;
                            case RoleState.Attack:
                                roleData.State = RoleState.Follow;
                                nextNextClip = 1;
                                break;
                        }

                        break;
                    // A role that is moving or idle stops to attack. Attack stays Attack, and
                    // Init, Stop and Dead are left alone.
                    case RangeType.InAtk:
                        //第二梯队行为，只有在允许停下来时才会发生(buff状态)
                        //1攻击目标
                        switch (roleData.State)
                        {
                            case RoleState.Idle:
                            case RoleState.Follow:
                            case RoleState.Run:
                            {
                                // Switches straight to the attack clip and clears the queued clip
                                // so nothing follows it.
                                roleData.State = RoleState.Attack;
                                nextNextClip = -1;
                                nextClip = 2;
                                break;
                            }
                        }

                        break;
                }
            }

            //1999状态行为，角色在该区域的行为一定是和角色状态是一致的
            //角色的状态行为
            switch (roleData.State)
            {
                // Init waits until the current clip is 0. Patrol roles then idle where they stand,
                // and Forward roles are placed on their road.
                case RoleState.Init:
                {
                    if (nextClip == 0)
                    {
                        if (rangeJudge.AType == ActionType.Patrol)
                        {
                            roleData.State = RoleState.Idle;
                        }
                        else if (rangeJudge.AType == ActionType.Forward)
                        {
                            // forceToNext true makes JudgeToNextWP advance regardless of distance.
                            // A Player role at WaypointIndex 0 then targets waypoint 1, while an
                            // Enemy role steps down an index instead.
                            JudgeToNextWP(ref roleData, translation, roadSignDirData, true);

                            //计算朝向旋转
                            //math.math默认认为起始朝向是Z朝向
                            float3 targetDirection = math.normalize(roleData.NextWPPos - translation.Value);
                            // Unlike the Run and Follow cases, rotation snaps straight to the
                            // waypoint direction instead of easing toward it.
                            rotation.Value = quaternion.LookRotationSafe(targetDirection, math.up());

                            //停止Xz方向上的运动
                            physicsVelocity.Linear *= 0.1f;

                            // Moving to Run with clip 1 set in the same frame lets the Run case's
                            // clip check pass from the next frame on.
                            nextClip = 1;
                            roleData.State = RoleState.Run;
                        }
                    }

                    break;
                }
                // Movement runs only while the current clip is 1, so a role whose run clip is not
                // yet set stays put.
                case RoleState.Run:
                {
                    if (nextClip == 1)
                    {
                        if (rangeJudge.AType == ActionType.Forward)
                        {
                            // Called with forceToNext false, so the waypoint advances only once
                            // the role is within 0.7 of NextWPPos.
                            JudgeToNextWP(ref roleData, translation, roadSignDirData, false);

                            // IsEnd is set when the road ends with no junction to take; the role
                            // then idles where it stopped.
                            if (roleData.IsEnd)
                            {
                                nextClip = 0;
                                roleData.State = RoleState.Idle;
                            }
                            else
                            {
                                //计算朝向
                                float3 targetDirection = math.normalize(roleData.NextWPPos - translation.Value);
                                // Rotation eases by a factor of deltaTime * MoveSd * 5; for
                                // example, 0.02 s and MoveSd 2 give 0.2, so faster roles turn more
                                // per frame. Velocity is then the rotated forward axis times
                                // MoveSd, so the role moves along its current facing rather than
                                // straight at the waypoint and curves toward it.
                                rotation.Value = math.nlerp(rotation.Value,
                                    quaternion.LookRotationSafe(targetDirection, math.up()),
                                    (deltaTime * roleData.MoveSd * 5));

                                //计算物理速度
                                physicsVelocity.Linear = math.mul(rotation.Value, upZ) * roleData.MoveSd;
                            }
                        }
                        else if (rangeJudge.AType == ActionType.Patrol && rangeJudge.Type == RangeType.Out)
                        {
                            // Patrol roles with no target walk back to OrgPos; once within 0.5 of
                            // it they become Idle with clip 0.
                            float distance = math.distance(roleData.OrgPos, translation.Value);
                            if (distance > 0.5f)
                            {
                                //计算朝向
                                float3 targetDirection = math.normalize(roleData.OrgPos - translation.Value);
                                rotation.Value = math.nlerp(rotation.Value,
                                    quaternion.LookRotationSafe(targetDirection, math.up()),
                                    deltaTime * roleData.MoveSd * 4);
                                //计算物理速度
                                physicsVelocity.Linear = math.mul(rotation.Value, upZ) * roleData.MoveSd;
                            }
                            else // patrol
                            {
                                nextClip = 0;
                                roleData.State = RoleState.Idle;
                            }
                        }
                    }

                    break;
                }
                // Multiplying by 0.1 each frame shrinks leftover speed geometrically, for example
                // 2 to 0.2 to 0.02, rather than zeroing it.
                case RoleState.Idle:
                {
                    //停止Xz方向上的运动,会漂移；
                    physicsVelocity.Linear *= 0.1f;
                    break;
                }
                // Same clip-1 gate as Run. A Forward role compares two distances and heads for
                // whichever is closer, the next waypoint or the target.
                case RoleState.Follow:
                {
                    if (nextClip == 1)
                    {
                        if (rangeJudge.AType == ActionType.Forward)
                        {
                            JudgeToNextWP(ref roleData, translation, roadSignDirData, false);

                            // For example, with NextWPPos 1 unit away and the target 3 units away,
                            // the role keeps following the road. Once the target is nearer it
                            // turns toward the target instead, using a slower turn factor of 4
                            // rather than 5.
                            if (math.distance(translation.Value, roleData.NextWPPos) <
                                math.distance(translation.Value, rangeJudge.TargetPos))
                            {
                                //计算朝向，量化的朝向
                                float3 targetDirection = math.normalize(roleData.NextWPPos - translation.Value);
                                rotation.Value = math.nlerp(rotation.Value,
                                    quaternion.LookRotationSafe(targetDirection, math.up()),
                                    (deltaTime * roleData.MoveSd) * 5);

                                //计算物理速度
                                physicsVelocity.Linear = math.mul(rotation.Value, upZ) * roleData.MoveSd;
                            }
                            else
                            {
                                //计算朝向，量化的朝向
                                float3 targetDirection = math.normalize(rangeJudge.TargetPos - translation.Value);
                                rotation.Value = math.nlerp(rotation.Value,
                                    quaternion.LookRotationSafe(targetDirection, math.up()),
                                    (deltaTime * roleData.MoveSd) * 4);

                                //计算物理速度
                                physicsVelocity.Linear = math.mul(rotation.Value, upZ) * roleData.MoveSd;
                            }
                        }
                        else if (rangeJudge.AType == ActionType.Patrol)
                        {
                            // A Patrol role that has lost its target walks home to OrgPos while
                            // still in Follow; if it has a target it chases TargetPos directly.
                            if (rangeJudge.Type == RangeType.Out)
                            {
                                float distance = math.distance(roleData.OrgPos, translation.Value);
                                if (distance > 0.5f)
                                {
                                    //计算朝向
                                    float3 targetDirection = math.normalize(roleData.OrgPos - translation.Value);
                                    rotation.Value = math.nlerp(rotation.Value,
                                        quaternion.LookRotationSafe(targetDirection, math.up()),
                                        deltaTime * roleData.MoveSd * 4);
                                    //计算物理速度
                                    physicsVelocity.Linear = math.mul(rotation.Value, upZ) * roleData.MoveSd;
                                }
                                else // patrol
                                {
                                    // Reaching home ends the pursuit: the role becomes Idle with
                                    // clip 0.
                                    nextClip = 0;
                                    roleData.State = RoleState.Idle;
                                }
                            }
                            else
                            {
                                //计算朝向，量化的朝向
                                float3 targetDirection = math.normalize(rangeJudge.TargetPos - translation.Value);
                                rotation.Value = math.nlerp(rotation.Value,
                                    quaternion.LookRotationSafe(targetDirection, math.up()),
                                    (deltaTime * roleData.MoveSd) * 4);

                                //计算物理速度
                                physicsVelocity.Linear = math.mul(rotation.Value, upZ) * roleData.MoveSd;
                            }
                        }
                    }

                    break;
                }
                // Stands still and turns toward TargetPos, which comes from the snapshot taken at
                // the start of this frame's update.
                case RoleState.Attack:
                {
                    //停止Xz方向上的运动,会漂移；
                    physicsVelocity.Linear *= 0;
                    //旋转到目标
                    float3 targetDirection = math.normalize(rangeJudge.TargetPos - translation.Value);
                    //插值朝向
                    quaternion quaternionV = quaternion.LookRotationSafe(targetDirection, math.up());
                    rotation.Value = math.nlerp(rotation.Value, quaternionV, (deltaTime * roleData.MoveSd) * 4);

                    break;
                }
                // Stop multiplies speed by 0.01 per frame, a much faster decay than Idle's 0.1.
                case RoleState.Stop:
                {
                    physicsVelocity.Linear *= 0.01f;
                    break;
                }

                // Counts down from the 3.5 set at death. For example, after 2.5 seconds RemoveTime
                // drops below 1, and the role gets velocity (0,-1,0), sinking about one unit over
                // its last second before it is destroyed.
                case RoleState.Dead:
                {
                    roleData.RemoveTime -= deltaTime;
                    if (roleData.RemoveTime < 1)
                    {
                        physicsVelocity.Linear = (downY * 1);
                    }

                    if (roleData.RemoveTime <= 0)
                    {
                        // Recorded once RemoveTime reaches zero; the entity is destroyed when the
                        // command buffer plays back.
                        entityCommandBuffer.DestroyEntity(entityInQueryIndex, entity);
                    }

                    break;
                }
            }

            //骨骼动画切换处理
            if (simpleAnim.ClipIndex != nextClip)
            {
                // Only a real change is written, and IsChangeAnim is raised to mark the switch;
                // this job never clears the flag.
                simpleAnim.ClipIndex = nextClip;

                //发生模型骨骼动画攻击
                if (nextClip == 2)
                {
                    // For the attack clip, the clip duration is taken from AtkSd.
                    simpleAnim.TargetTimeLen = roleData.AtkSd;
                }

                simpleAnim.IsChangeAnim = true;
                //更改动画，设置复原时间
            }

            // The queued clip is written separately from the current clip, so a change to the
            // queue alone, as in Attack to Follow, does not raise IsChangeAnim.
            if (simpleAnim.NextClipIndex != nextNextClip)
            {
                simpleAnim.NextClipIndex = nextNextClip;
            }
        }

        /// <summary>
        /// Moves a road-walking role along the waypoint blob. Player roles walk the indices upward
        /// and Enemy roles walk them downward. At the end of an array the role may move onto
        /// another road or fork; otherwise IsEnd is set. NextWPPos is refreshed whenever the role
        /// is not at an end, and JudgeDis is the arrival radius, 0.7 by default.
        /// </summary>
        private void JudgeToNextWP(ref RoleData roleData, Translation translation, RoadSignDirData roadSignDir,
            bool forceToNext = false, float JudgeDis = 0.7f)
        {
            // road01 is the fallback when RoadIndex matches none of the cases.
            ref BlobArray<WayPoint> waypoint_array = ref waypointData.Value.waypointArray_road01;
            switch (roleData.RoadIndex)
            {
                case RoadIndex.road01:
                    waypoint_array = ref waypointData.Value.waypointArray_road01;
                    break;
                case RoadIndex.road02:
                    waypoint_array = ref waypointData.Value.waypointArray_road02;
                    break;
                case RoadIndex.road03:
                    waypoint_array = ref waypointData.Value.waypointArray_road03;
                    break;
                case RoadIndex.fork01:
                    waypoint_array = ref waypointData.Value.waypointArray_fork01;
                    break;
                case RoadIndex.fork02:
                    waypoint_array = ref waypointData.Value.waypointArray_fork02;
                    break;
                case RoadIndex.fork03:
                    waypoint_array = ref waypointData.Value.waypointArray_fork03;
                    break;
                case RoadIndex.fork04:
                    waypoint_array = ref waypointData.Value.waypointArray_fork04;
                    break;
                case RoadIndex.fork11:
                    waypoint_array = ref waypointData.Value.waypointArray_fork11;
                    break;
                case RoadIndex.fork12:
                    waypoint_array = ref waypointData.Value.waypointArray_fork12;
                    break;
                case RoadIndex.fork13:
                    waypoint_array = ref waypointData.Value.waypointArray_fork13;
                    break;
                case RoadIndex.fork14:
                    waypoint_array = ref waypointData.Value.waypointArray_fork14;
                    break;
            }
            // Works on locals so IsEnd is written once at the end; WaypointIndex is written back
            // as it changes.
            bool isEnd = roleData.IsEnd;
            int wpIndex = roleData.WaypointIndex;
            //如果，已经走到之前（或之后）目标坐标的一定距离内（更新当前目标节点）
            if (math.distance(translation.Value, roleData.NextWPPos) <= JudgeDis || forceToNext)
            {
                // Nothing happens until the role is within JudgeDis of its current target or
                // forceToNext is set.
                switch (roleData.Por)
                {
                    // For example, on a 5-waypoint array at index 3, arrival moves the role to
                    // index 4. Arriving at index 4 gives 5, which is past the end, so the junction
                    // rules below apply.
                    case POR.Player:
                        wpIndex++;
                        if (wpIndex < waypoint_array.Length)
                        {
                            roleData.WaypointIndex = wpIndex;
                        }
                        else
                        {
                            // Player junction rules, checked in order. road01 with sign 1 set
                            // branches to fork01–fork04 by direction, and any of those forks
                            // rejoins road02. road02 with sign 2 set branches to fork11–fork14,
                            // and those forks rejoin road03. Each branch taken restarts at index 0
                            // and clears isEnd; any other case, such as road03 or an unset sign,
                            // leaves isEnd true.
                            isEnd = true;
                            
                            //1岔路判断----------------------------------------
                            //如果第1个路标触发
                            if (roadSignDir.roadSign1Dir != DirState.Null  && roleData.RoadIndex == RoadIndex.road01)
                            {
                                    isEnd = false;
                                    roleData.WaypointIndex = 0;
                                    switch (roadSignDir.roadSign1Dir)
                                    {
                                        case DirState.Right:
                                            roleData.RoadIndex = RoadIndex.fork01;
                                            break;
                                        case DirState.Down:
                                            roleData.RoadIndex = RoadIndex.fork02;
                                            break;
                                        case DirState.Left:
                                            roleData.RoadIndex = RoadIndex.fork03;
                                            break;
                                        case DirState.Up:
                                            roleData.RoadIndex = RoadIndex.fork04;
                                            break;
                                    }
                            }
                            //如果是岔路的回归路段
                            else if (roleData.RoadIndex == RoadIndex.fork01 ||
                                roleData.RoadIndex == RoadIndex.fork02 ||
                                roleData.RoadIndex == RoadIndex.fork03 ||
                                roleData.RoadIndex == RoadIndex.fork04)
                            {

                                    isEnd = false;
                                    roleData.WaypointIndex = 0;
                                    roleData.RoadIndex = RoadIndex.road02;
                               
                            }
                            
                            //2岔路判断----------------------------------------
                            else if (roadSignDir.roadSign2Dir != DirState.Null && roleData.RoadIndex == RoadIndex.road02)
                            {
                                isEnd = false;
                                roleData.WaypointIndex = 0;
                                switch (roadSignDir.roadSign2Dir)
                                {
                                    case DirState.Right:
                                        roleData.RoadIndex = RoadIndex.fork11;
                                        break;
                                    case DirState.Down:
                                        roleData.RoadIndex = RoadIndex.fork12;
                                        break;
                                    case DirState.Left:
                                        roleData.RoadIndex = RoadIndex.fork13;
                                        break;
                                    case DirState.Up:
                                        roleData.RoadIndex = RoadIndex.fork14;
                                        break;
                                }
                            }
                            //如果是岔路的回归路段
                            else if (roleData.RoadIndex == RoadIndex.fork11 ||
                                roleData.RoadIndex == RoadIndex.fork12 ||
                                roleData.RoadIndex == RoadIndex.fork13 ||
                                roleData.RoadIndex == RoadIndex.fork14)
                            {
                                 isEnd = false;
                                 roleData.WaypointIndex = 0;
                                 roleData.RoadIndex = RoadIndex.road03;
                            }
                            // The array is looked up again because RoadIndex may have changed, and
                            // NextWPPos below must come from the new road.
                            switch (roleData.RoadIndex)
                            {
                                case RoadIndex.road01:
                                    waypoint_array = ref waypointData.Value.waypointArray_road01;
                                    break;
                                case RoadIndex.road02:
                                    waypoint_array = ref waypointData.Value.waypointArray_road02;
                                    break;
                                case RoadIndex.road03:
                                    waypoint_array = ref waypointData.Value.waypointArray_road03;
                                    break;
                                case RoadIndex.fork01:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork01;
                                    break;
                                case RoadIndex.fork02:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork02;
                                    break;
                                case RoadIndex.fork03:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork03;
                                    break;
                                case RoadIndex.fork04:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork04;
                                    break;
                                case RoadIndex.fork11:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork11;
                                    break;
                                case RoadIndex.fork12:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork12;
                                    break;
                                case RoadIndex.fork13:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork13;
                                    break;
                                case RoadIndex.fork14:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork14;
                                    break;
                            }
                        }

                        break;
                    // Enemy roles walk the same roads backwards, from road03 to road02 to road01,
                    // entering each fork from its far end.
                    case POR.Enemy:
                        wpIndex--;
                        if (wpIndex >= 0)
                        {
                            roleData.WaypointIndex = wpIndex;
                        }
                        else
                        {
                            // Enemy junction rules mirror the Player ones in reverse order. The
                            // fork is chosen from RoadForkRandom_Enemy rather than from the sign
                            // direction; the sign only has to be set.
                            isEnd = true;

                            //1岔路判断----------------------------------------
                            //如果是1岔路回归路段
                            if (roadSignDir.roadSign2Dir != DirState.Null && roleData.RoadIndex == RoadIndex.road03)
                            {
                                    isEnd = false;
                                    // Element 1 holds the choice for the second junction. If that
                                    // element is missing, or its value matches none of the
                                    // DirState values offset by 48, the role stays ended.
                                    int fork = roleData.RoadForkRandom_Enemy.Length > 1 ? roleData.RoadForkRandom_Enemy[1] : 0;
                                    switch (fork)
                                    {
                                        case (int)DirState.Right + 48:
                                            roleData.RoadIndex = RoadIndex.fork11;
                                            break;
                                        case (int)DirState.Down + 48:
                                            roleData.RoadIndex = RoadIndex.fork12;
                                            break;
                                        case (int)DirState.Left + 48:
                                            roleData.RoadIndex = RoadIndex.fork13;
                                            break;
                                        case (int)DirState.Up + 48:
                                            roleData.RoadIndex = RoadIndex.fork14;
                                            break;
                                        default:
                                            isEnd = true;
                                            break;
                                    }
                            }
                            else if (roleData.RoadIndex == RoadIndex.fork11 ||
                                roleData.RoadIndex == RoadIndex.fork12 ||
                                roleData.RoadIndex == RoadIndex.fork13 ||
                                roleData.RoadIndex == RoadIndex.fork14)
                            {
                                    // Leaving fork11–fork14 backwards leads onto road02;
                                    // WaypointIndex is set further down from the new array's
                                    // length.
                                    isEnd = false;
                                    roleData.RoadIndex = RoadIndex.road02;
                            }
                            //2岔路判断
                            else if (roadSignDir.roadSign1Dir != DirState.Null && roleData.RoadIndex == RoadIndex.road02)
                            {
                                isEnd = false;
                                // Element 0 holds the choice for the first junction; an empty
                                // RoadForkRandom_Enemy ends the walk.
                                if (roleData.RoadForkRandom_Enemy.Length >0)
                                {
                                    int fork = roleData.RoadForkRandom_Enemy[0];
                                    switch (fork)
                                    {
                                        case (int)DirState.Right + 48:
                                            roleData.RoadIndex = RoadIndex.fork01;
                                            break;
                                        case (int)DirState.Down + 48:
                                            roleData.RoadIndex = RoadIndex.fork02;
                                            break;
                                        case (int)DirState.Left + 48:
                                            roleData.RoadIndex = RoadIndex.fork03;
                                            break;
                                        case (int)DirState.Up + 48:
                                            roleData.RoadIndex = RoadIndex.fork04;
                                            break;
                                        default:
                                            isEnd = true;
                                            break;
                                    }
                                }
                                else
                                {
                                    isEnd = true;
                                }
                            }
                            else if (roleData.RoadIndex == RoadIndex.fork01 ||
                                roleData.RoadIndex == RoadIndex.fork02 ||
                                roleData.RoadIndex == RoadIndex.fork03 ||
                                roleData.RoadIndex == RoadIndex.fork04)
                            {
                                    // Leaving fork01–fork04 backwards leads onto road01.
                                    isEnd = false;
                                    roleData.RoadIndex = RoadIndex.road01;
                            }
                            
                            switch (roleData.RoadIndex)
                            {
                                case RoadIndex.road01:
                                    waypoint_array = ref waypointData.Value.waypointArray_road01;
                                    break;
                                case RoadIndex.road02:
                                    waypoint_array = ref waypointData.Value.waypointArray_road02;
                                    break;
                                case RoadIndex.road03:
                                    waypoint_array = ref waypointData.Value.waypointArray_road03;
                                    break;
                                case RoadIndex.fork01:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork01;
                                    break;
                                case RoadIndex.fork02:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork02;
                                    break;
                                case RoadIndex.fork03:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork03;
                                    break;
                                case RoadIndex.fork04:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork04;
                                    break;
                                case RoadIndex.fork11:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork11;
                                    break;
                                case RoadIndex.fork12:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork12;
                                    break;
                                case RoadIndex.fork13:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork13;
                                    break;
                                case RoadIndex.fork14:
                                    waypoint_array = ref waypointData.Value.waypointArray_fork14;
                                    break;
                            }

                            // A continuing Enemy role starts at the last waypoint of its new road;
                            // for example, a road with 6 waypoints gives index 5.
                            if (!(isEnd))
                            {
                                    roleData.WaypointIndex = waypoint_array.Length - 1;
                            }
                        }

                        break;
                }

                // When ended, NextWPPos keeps its last value; the Run case reads IsEnd to stop.
                if (!isEnd)
                {
                    // WPOffset is added to every waypoint, so roles with different offsets walk
                    // parallel lines along the same road.
                    roleData.NextWPPos = waypoint_array[roleData.WaypointIndex].pos + roleData.WPOffset;
                }

                // Written only when the arrival check passed; otherwise IsEnd keeps its value from
                // the previous frame.
                roleData.IsEnd = isEnd;
            }
        }
    }

    /// <summary>
    /// Per-entity target search over the frame snapshot. It picks the nearest findable opponent
    /// within EyeRange and classifies the result as Out, InEye or InAtk.
    /// </summary>
    [BurstCompile, ExcludeComponent(typeof(Tag_Remove))]
    private struct FindTargetJob
    {
        /// <summary>
        /// Shared, read-only snapshot built in OnUpdate; its disposal is scheduled after the find
        /// pass.
        /// </summary>
        [ReadOnly, DeallocateOnJobCompletion] public NativeArray<EntityWithPosition> targetArray;

        /// <summary>
        /// Type carries over from the previous frame and steers the loop below, so the result
        /// depends on both this frame's candidates and last frame's classification.
        /// </summary>
        public void Execute(ref RangeJudgeData judgeData,
            in RoleData roleData,
            in Translation translation)
        {
            // With searching switched off, the entity is reported as Out and keeps its old target
            // fields.
            if (judgeData.OpenFind)
            {
                //自己死亡则取消寻找，并且该物体不允许被寻找
                if (roleData.HP <= 0)
                {
                    // A dead entity stops searching and marks itself as unfindable. Other
                    // searchers still see it in this frame's snapshot, which was copied before
                    // this pass, and stop seeing it from the next frame.
                    judgeData.CanbeFound = false;
                    judgeData.OpenFind = false;
                    return;
                }

                // This is the entity's own side; candidates on the same side, including the entity
                // itself, are skipped.
                float3 orginalPos = translation.Value;
                var selfPOR = roleData.Por;
                // 初始化
                Entity foundTargetEntity = Unity.Entities.Entity.Null;
                float3 foundTargetPos = float3.zero;

                // Starting value: in the InEye/InAtk branch, the first candidate compared replaces
                // it whenever that candidate's distance is below 10000.
                float minDistance = 10000f;
                //遍历寻找
                for (int j = 0; j < targetArray.Length; j++)
                {
                    // A linear scan over all candidates, so each frame costs roughly searchers
                    // times candidates comparisons.
                    var tempEntityPos = targetArray[j];

                    //找到有生命、属于别人的、可以被找到的
                    if (selfPOR != tempEntityPos.Por && tempEntityPos.CanbeFound)
                    {
                        var tDistance = math.distance(orginalPos, tempEntityPos.position);
                        if (tDistance < roleData.EyeRange)
                        {
                            switch (judgeData.Type)
                            {
                                // From Out, the first candidate is taken without comparison and
                                // Type becomes InEye, so later candidates go through the
                                // nearest-distance branch. For example, a lone candidate at
                                // distance 1 with AtkRange 2 leaves Type as InEye this frame; next
                                // frame the search starts from InEye and reaches InAtk.
                                case RangeType.Out:
                                    foundTargetEntity = tempEntityPos.entity;
                                    foundTargetPos = tempEntityPos.position;
                                    minDistance = tDistance;
                                    judgeData.Type = RangeType.InEye;
                                    break;
                                case RangeType.InAtk:
                                case RangeType.InEye:
                                    // Keeps the nearest candidate. The attack classification below
                                    // is re-evaluated after every qualifying candidate, using the
                                    // running minimum.
                                    if (minDistance > tDistance)
                                    {
                                        foundTargetEntity = tempEntityPos.entity;
                                        foundTargetPos = tempEntityPos.position;
                                        minDistance = tDistance;
                                    }

                                    if (minDistance < roleData.AtkRange)
                                    {
                                        judgeData.Type = RangeType.InAtk;
                                    }
                                    else
                                    {
                                        judgeData.Type = RangeType.InEye;
                                    }

                                    break;
                            }
                        }
                    }
                }

                // No opponent is in sight, so Type becomes Out and TargetEntity and TargetPos keep
                // their previous values.
                if (foundTargetEntity == Unity.Entities.Entity.Null)
                {
                    judgeData.Type = RangeType.Out;
                    return;
                }

                // 设置目标物体实体
                judgeData.TargetEntity = foundTargetEntity;
                // Set only when a target exists; roles read TargetPos while in Follow or Attack.
                judgeData.TargetPos = foundTargetPos;
            }
            else
            {
                judgeData.Type = RangeType.Out;
            }
        }
    }

    //建筑控制系统，负责监听随时间或条件触发的建筑BUFF
    [BurstCompile, ExcludeComponent(typeof(Tag_Remove))]
    private partial struct BuildControlJob
    {
        /// <summary>
        /// Per-frame inputs for the Tag_Build pass, set in OnUpdate: a command buffer writer
        /// registered with the buffer system, triggers for both event channels, the frame time, the
        /// two direction vectors and a seeded generator.
        /// </summary>
        public EntityCommandBuffer.ParallelWriter entityCommandBuffer;
        public DOTSEvents_SameFrame<OnDeadEvent>.EventTrigger onEventDotsTrigger;
        public DOTSEvents_SameFrame<onAttack_buildEvent>.EventTrigger onAttack_buildDotsTrigger;
        public float deltaTime;
        public float3 upZ;
        public float3 downY;
        public Random random;
    }
    
    //建筑控制系统，负责监听随时间或条件触发的建筑BUFF
    [BurstCompile, ExcludeComponent(typeof(Tag_Remove))]
    private partial struct Build_weaponControlJob
    {
        /// <summary>
        /// The same inputs for the Tag_Build_weapon pass, whose ForEach also passes the entity's
        /// NonUniformScale.
        /// </summary>
        public EntityCommandBuffer.ParallelWriter entityCommandBuffer;
        public DOTSEvents_SameFrame<OnDeadEvent>.EventTrigger onEventDotsTrigger;
        public DOTSEvents_SameFrame<onAttack_buildEvent>.EventTrigger onAttack_buildDotsTrigger;
        public float deltaTime;
        public float3 upZ;
        public float3 downY;
        public Random random;
    }

    /// <summary>
    /// One snapshot row per targetable entity, copied in OnUpdate before the find pass so the
    /// search reads plain data.
    /// </summary>
    private struct EntityWithPosition
    {
        public Entity entity;
        public float3 position;
        public POR Por;
        /// <summary>
        /// Copied from RangeJudgeData; every searcher skips an entity whose CanbeFound is false.
        /// </summary>
        public bool CanbeFound;
    }
}
