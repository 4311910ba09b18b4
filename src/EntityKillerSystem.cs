/*
 * Counts down every EntityKiller once per update and destroys the entity when the count is no
 * longer positive. The job runs on a single thread and records its changes into a command buffer
 * owned by the end-of-simulation system, which plays them back later in the frame.
 * AddJobHandleForProducer makes that playback wait for the job.
 */
using Unity.Entities;
using Unity.Jobs;
public class EntityKillerSystem : JobComponentSystem
{
    EndSimulationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    protected override void OnCreate()
    {
        m_EntityCommandBufferSystem = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();
    }

    private struct EntityKillerJob : IJobForEachWithEntity<EntityKiller>
    {
        public EntityCommandBuffer CommandBuffer;
        public void Execute(Entity entity, int index, ref EntityKiller killer)
        {
            // Example: TimeToDie 3 becomes 2, 1 and then 0 over three updates, and the entity is
            // destroyed on the fourth.
            if (killer.TimeToDie > 0)
                CommandBuffer.SetComponent(entity, new EntityKiller { TimeToDie = killer.TimeToDie - 1 });
            else
                CommandBuffer.DestroyEntity(entity);
        }
    }

    protected override JobHandle OnUpdate(JobHandle inputDeps)
    {
        var cmdBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer();
        var job = new EntityKillerJob
        {
            CommandBuffer = cmdBuffer
        }.ScheduleSingle(this, inputDeps);

        m_EntityCommandBufferSystem.AddJobHandleForProducer(job);
        return job;
    }
}
