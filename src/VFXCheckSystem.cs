/*
 * Raises a single effect-spawn event for each newly created unit, then clears the unit's waiting
 * state. The job selects entities tagged Tag_WaitInited and not tagged Tag_Remove. For each one
 * whose VFXData is not yet initialised, it sends an OnVFXEvent carrying the effect type, position,
 * rotation and scale through a DOTSEvents_SameFrame trigger. It then marks the data as initialised
 * and queues removal of the wait tag on the end-of-simulation command buffer.
 */
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Transforms;

[UpdateInGroup(typeof(InitializationSystemGroup))]
public class VFXCheckSystem : JobComponentSystem
{
    EntityManager DstManager;

    EndSimulationEntityCommandBufferSystem m_EntityCommandBufferSystem;

    DOTSEvents_SameFrame<OnVFXEvent> Dots_OnVFXEvent;

    protected override void OnCreate()
    {
        // The system starts disabled, so OnUpdate runs only after something sets Enabled to true.
        Enabled = false;
        DstManager = World.EntityManager;
        m_EntityCommandBufferSystem = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();
        Dots_OnVFXEvent = new DOTSEvents_SameFrame<OnVFXEvent>(World);
    }

    protected override JobHandle OnUpdate(JobHandle inputDeps)
    {
        var Dots_Dots_OnVFXEventTrigger = Dots_OnVFXEvent.GetEventTrigger();

        var commandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter();

        var jobHandle = Entities.WithName("VFXCheckSystem").WithAll<Tag_WaitInited>().WithNone<Tag_Remove>().ForEach((int entityInQueryIndex, Entity entity, ref VFXData vfxInputData, in Translation translation, in Rotation rotation) =>
        {
            if (!vfxInputData.IsInited)
            {
                Dots_Dots_OnVFXEventTrigger.TriggerEvent(entityInQueryIndex, new OnVFXEvent
                {
                    entity = entity,
                    vfxType = vfxInputData.type,
                    pos = translation.Value,
                    rot = rotation.Value,
                    scale = vfxInputData.scale
                });

                vfxInputData.IsInited = true;
            }

            // The tag is removed whether or not an event was sent, so an entity that is already
            // initialised just leaves the query without a second event.
            commandBuffer.RemoveComponent<Tag_WaitInited>(entityInQueryIndex, entity);

        }).ScheduleParallel(inputDeps);

        // Registering the handle makes command buffer playback wait for this job before removing
        // the tags.
        m_EntityCommandBufferSystem.AddJobHandleForProducer(jobHandle);

        Dots_OnVFXEvent.CaptureEvents(Dots_Dots_OnVFXEventTrigger, jobHandle, onVFXEvent =>
        {
            jobHandle.Complete();
        });


        return jobHandle;
    }

    public struct OnVFXEvent : IComponentData
    {
        public Entity entity;
        public VFXType vfxType;
        public float3 pos;
        public quaternion rot;
        public float scale;
    }
}
