/*
 * Moves bullet entities each frame during play and turns each arrival into a hit notification. A
 * Burst job advances every bullet's timer and slides ranged bullets from OrgPos to TargetPos,
 * along a straight line or an arched curve. When a bullet's time is up, the job records an
 * OnBulletHitedEvent and queues the bullet's destruction on the end-simulation command buffer.
 * After the job is scheduled, the recorded events are captured, and each is converted into
 * DotsParam_EventArgs_BulletHit and raised through onBulletHited for managed listeners. The system
 * starts disabled and does nothing until other code enables it and a GameStateData singleton
 * reports Playing.
 */
using System;
using Unity.Entities;
using UnityEngine;
using Unity.Mathematics;
using static Unity.Mathematics.math;
using Unity.Collections;
using Unity.Transforms;

[UpdateInGroup(typeof(SimulationSystemGroup))]
public class BulletControlSystem : SystemBase
{


	/// <summary>
	/// Managed copy of an OnBulletHitedEvent handed to onBulletHited subscribers; the capture
	/// callback fills its fields one-to-one from the struct.
	/// </summary>
	public class DotsParam_EventArgs_BulletHit : EventArgs
	{
		public Entity entity;
		public AtkType atkType;
		public float atk;
		public float crt;
		public float3 pos;
		public quaternion rot;
		public FixedString32 HitVFX;
		public float HitScale;
		public float HitRot;
		public int type;
		public float HitZone;
		public POR por;
	}

	/// <summary>
	/// Raised from the capture callback, once for each bullet that hit in this update, with this
	/// system as sender.
	/// </summary>
	public event EventHandler onBulletHited;

	private EndSimulationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    private DOTSEvents_SameFrame<OnBulletHitedEvent> onBulletHitedEventDots;
    protected override void OnCreate()
	{
		// Starts switched off, so OnUpdate runs only after other code sets Enabled to true.
		Enabled = false;
		m_EntityCommandBufferSystem = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();
        onBulletHitedEventDots = new DOTSEvents_SameFrame<OnBulletHitedEvent>(this.World);
    }

    /// <summary>
    /// Quadratic Bezier built from two rounds of linear interpolation. For the parabola path with
    /// OrgPos (0,0,0), TargetPos (10,0,0) and ShootRot 4, the control point is (5,4,0), and t = 0.5
    /// gives (5,2,0), so the apex rises to half of ShootRot above the chord.
    /// </summary>
    private static float3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        var ab = (1 - t) * p0 + t * p1;
        var bc = (1 - t) * p1 + t * p2;
        return (1 - t) * ab + t * bc;
    }

    protected override void OnUpdate()
    {
        if (!HasSingleton<GameStateData>()) { return; }
        GameState gameState = GetSingleton<GameStateData>().state;
        if (gameState != GameState.Playing) { return; }

        //获取命令缓冲
        var commandBuffer = m_EntityCommandBufferSystem.CreateCommandBuffer().AsParallelWriter();

		float deltaTime = Time.DeltaTime;
        // The trigger is taken before scheduling so the parallel job can record events keyed by
        // entityInQueryIndex.
        var onBulletHitedEventDotsTrigger = onBulletHitedEventDots.GetEventTrigger();
        Entities
		.WithAll<BulletData, Translation, Rotation>()
		.WithNone<Tag_Remove>()
			.ForEach((int entityInQueryIndex, Entity entity,ref BulletData bulletData,ref Translation translation,in Rotation rotation) =>
			{
				// The timer stops at MaxTime. With MaxTime 1, curTime 0.95 and deltaTime 0.1 the
				// sum is 1.05, which is clamped to 1, so the path fraction curTime / MaxTime never
				// passes 1 and the bullet rests on TargetPos.
				if(bulletData.curTime < bulletData.MaxTime)
				{
					bulletData.curTime += deltaTime;
					//超出就卡死
					if(bulletData.curTime > bulletData.MaxTime)
					{
						bulletData.curTime = bulletData.MaxTime;
					}
				}


				switch (bulletData.AType)
				{
					case AtkType.Neer_Single:
					case AtkType.Neer_Zone:
					case AtkType.Magic:
						// Melee and magic attacks are not moved here. They hit at MaxTime
						// and report the stored target position rather than the entity's current
						// translation.
						if (bulletData.curTime >= bulletData.MaxTime)
						{
                            onBulletHitedEventDotsTrigger.TriggerEvent(entityInQueryIndex,new OnBulletHitedEvent() { atkType = bulletData.AType, entity = bulletData.Target, atk = bulletData.Atk, crt = bulletData.Crt, pos = bulletData.TargetPos, rot = rotation.Value, HitVFX = bulletData.HitVFX ,HitScale = bulletData.HitScale, HitRot = bulletData.HitRot, HitZone = bulletData.HitZone,por = bulletData.Por});
							// Destruction is deferred to the end-simulation command buffer, so the
							// entity still exists for the rest of this frame's simulation;
							// entityInQueryIndex is the sort key for parallel recording.
							commandBuffer.DestroyEntity(entityInQueryIndex,entity);
						}
						break;
					case AtkType.Far_Single:
					case AtkType.Far_Zone:
						switch (bulletData.BType)
						{
							case BulletMoveType.line:
								translation.Value = lerp(bulletData.OrgPos, bulletData.TargetPos, bulletData.curTime / bulletData.MaxTime);
								break;
							case BulletMoveType.parabola:
								// The control point sits at the midpoint, raised by ShootRot along
								// y; see Bezier for the height this produces.
								float3 zone = (bulletData.OrgPos + bulletData.TargetPos) * 0.5f;
								zone.y += bulletData.ShootRot;
								translation.Value = Bezier(bulletData.OrgPos, zone, bulletData.TargetPos, bulletData.curTime / bulletData.MaxTime);
								break;
							case BulletMoveType.none:
								break;
							case BulletMoveType.magic:
								break;

						}
						// Ranged hits fire at Targetime, which may come before MaxTime, and report
						// the bullet's translation at that moment instead of TargetPos.
						if (bulletData.curTime >= bulletData.Targetime)
						{
                            onBulletHitedEventDotsTrigger.TriggerEvent(entityInQueryIndex,new OnBulletHitedEvent() { atkType = bulletData.AType, entity = bulletData.Target, atk = bulletData.Atk, crt = bulletData.Crt, pos = translation.Value, rot = rotation.Value, HitVFX = bulletData.HitVFX ,HitScale = bulletData.HitScale, HitRot = bulletData.HitRot, HitZone = bulletData.HitZone,por = bulletData.Por});
							commandBuffer.DestroyEntity(entityInQueryIndex,entity);
						}
						break;
					default:
						break;
				}


			})
			.WithBurst()
			.WithName("BulletControlSystem")
			.ScheduleParallel();

        //通知dots CommandBuffer 需要在这一帧完成，所以 dots的完成也要在这一帧
        //Tell dots CommandBuffer needs to be finished in this frame, so dots's completion needs to be in this frame
        m_EntityCommandBufferSystem.AddJobHandleForProducer(Dependency);

        // Passes the job's Dependency along with the trigger; the callback converts each captured
        // event into DotsParam_EventArgs_BulletHit and raises onBulletHited, doing nothing when
        // there are no subscribers.
        onBulletHitedEventDots.CaptureEvents(onBulletHitedEventDotsTrigger,Dependency,onBulletHitedEvent =>
        {
            onBulletHited?.Invoke(this, new DotsParam_EventArgs_BulletHit() { entity=onBulletHitedEvent.entity,atkType = onBulletHitedEvent.atkType,atk = onBulletHitedEvent.atk,crt = onBulletHitedEvent.crt,pos = onBulletHitedEvent.pos,rot = onBulletHitedEvent.rot,HitVFX = onBulletHitedEvent.HitVFX,HitScale = onBulletHitedEvent.HitScale, HitRot = onBulletHitedEvent.HitRot, HitZone = onBulletHitedEvent.HitZone,por = onBulletHitedEvent.por });
        });
    }

    /// <summary>
    /// Unmanaged hit record written by the Burst job; it mirrors DotsParam_EventArgs_BulletHit
    /// field for field because the managed class cannot be created inside the job.
    /// </summary>
    public struct OnBulletHitedEvent : IComponentData
	{
		public Entity entity;
		public AtkType atkType;
		public float atk;
		public float crt;
		public float3 pos;
		public quaternion rot;
		public FixedString32 HitVFX;
		public float HitScale;
		public float HitRot;
		public int type;
		public float HitZone;
		public POR por;
	}
}
