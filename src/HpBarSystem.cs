/*
 * Keeps health bars in step with their owners during play. For each bar entity with HpData,
 * NonUniformScale and Tag_Inited, a Burst job reads the owner's RoleData through
 * hpData.parentEntity. It eases the bar's x scale toward HP / MaxHP with a brief shake and places
 * the bar at the owner's translation plus offsetPos. Both writes go through the end-simulation
 * command buffer, so they take effect at its playback rather than inside the job. The system
 * starts disabled, runs before RoleAndBuildControlSystem and returns early unless GameStateData
 * reports Playing.
 */
using Unity.Entities;
using UnityEngine;
using Unity.Mathematics;
using static Unity.Mathematics.math;
using Unity.Transforms;
using Unity.Collections;

[UpdateInGroup(typeof(SimulationSystemGroup))]
[UpdateBefore(typeof(RoleAndBuildControlSystem))]
public class HpBarSystem : SystemBase
{
    private EndSimulationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    protected override void OnCreate()
    {
        Enabled = false;
        m_EntityCommandBufferSystem = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();
    }
    protected override void OnUpdate()
    {
        if (!HasSingleton<GameStateData>()) { return; }
        GameState gameState = GetSingleton<GameStateData>().state;
        if (gameState != GameState.Playing) { return; }

        // The seed is UnityEngine.Random.value * 1000 truncated, plus one, so it falls between 1
        // and 1001 and is never zero, which Unity.Mathematics.Random rejects.
        var findTargetJob = new UpdateHpBarJob
        {
            entityCommandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter(),
            RoleDatas = GetComponentDataFromEntity<RoleData>(true),
            Translations = GetComponentDataFromEntity<Translation>(true),
            deltaTime = Time.DeltaTime,
            random = new Unity.Mathematics.Random((uint)(UnityEngine.Random.value * 1000) + 1),
        };

        Entities
        .WithAll<HpData, NonUniformScale>()
        .WithAny<Tag_Inited>()
        .ForEach((int entityInQueryIndex, Entity entity, ref HpData hpData, in NonUniformScale scale) =>
      {
          findTargetJob.Execute(entityInQueryIndex, entity, ref hpData, scale);
      })
        .WithName("HpBarSystem")
        .WithBurst()
        .ScheduleParallel();

        m_EntityCommandBufferSystem.AddJobHandleForProducer(Dependency);

    }
    [Unity.Burst.BurstCompile]
    private struct UpdateHpBarJob
    {
        public EntityCommandBuffer.ParallelWriter entityCommandBuffer;
        [ReadOnly] public ComponentDataFromEntity<RoleData> RoleDatas;
        [ReadOnly] public ComponentDataFromEntity<Translation> Translations;
        public float deltaTime;
        public Unity.Mathematics.Random random;
        public void Execute(int entityInQueryIndex, Entity entity, ref HpData hpData, in NonUniformScale scale)
        {
            // curT counts seconds since the bar's value last changed; a change resets it to 0.
            float curT = hpData.curTime + deltaTime;

            RoleData roleData = RoleDatas[hpData.parentEntity];
            float frac = roleData.HP / roleData.MaxHP;
            float3 shakeOffset = 0;
            NonUniformScale newScale = new NonUniformScale();

            // A change of more than one percent snaps the bar to the old progress and restarts the
            // timer; because curT is then 0, the animation starts on the following frame.
            if (abs(hpData.curProgress - frac) > 0.01f)
            {
                newScale.Value = hpData.orgScale;
                newScale.Value.x = hpData.orgScale.x * hpData.curProgress;
                curT = 0;
                hpData.curProgress = frac;
            }
            // For three seconds after a change, the x scale eases toward orgScale.x * frac.
            // Outside that window newScale keeps its default zero value, so the bar is written at
            // zero scale.
            if (curT > 0 && curT <= 3f)
            {
                // The shake runs only in the first 0.15 s, and its amplitude grows with curT: at
                // curT 0.1, x falls within ±0.04 and y within ±0.02.
                if (curT <= 0.15f)
                {
                    shakeOffset.x = random.NextFloat(-curT, curT) * 0.4f;
                    random.NextInt();
                    shakeOffset.y = random.NextFloat(-curT, curT) * 0.2f;

                }
                newScale.Value = hpData.orgScale;
                // Blends from the current scale each frame; saturate(curT * 7) reaches 1 at about
                // 0.143 s, so the bar lands on its target by then, and at curT 0.05 it closes 35
                // percent of the remaining gap.
                newScale.Value.x = lerp(scale.Value.x, hpData.orgScale.x * frac, saturate(curT * 7f));
            }

            hpData.curTime = curT;
            entityCommandBuffer.SetComponent(entityInQueryIndex, entity, newScale);

            Translation newPos = new Translation();
            // Follows the owner's current translation each frame; parentEntity must have both
            // RoleData and Translation for the lookups.
            newPos.Value = (Translations[hpData.parentEntity].Value + hpData.offsetPos + shakeOffset);
            entityCommandBuffer.SetComponent(entityInQueryIndex, entity, newPos);

        }
    }


}
