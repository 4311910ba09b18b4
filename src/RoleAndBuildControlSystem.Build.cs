using Unity.Entities;
using Unity.Transforms;

public partial class RoleAndBuildControlSystem
{
    private partial struct BuildControlJob
    {
        /// <summary>
        /// A building with a target in attack range shoots every AtkSd seconds (after
        /// shootDelay); one whose HP reaches 0 reports its death once.
        /// </summary>
        public void Execute(int entityInQueryIndex, Entity entity, ref RoleData roleData,
            ref Translation translation, ref Rotation rotation,
            ref DynamicBuffer<LinkedEntityGroup> linkedEntityGroups,
            in RangeJudgeData rangeJudge)
        {
            if (BuildJudge.Dead(ref roleData))
            {
                onEventDotsTrigger.TriggerEvent(entityInQueryIndex, new OnDeadEvent
                {
                    eventType = 1, buildType = roleData.BBaseType, roleType = roleData.RType, pos = translation.Value, entity = entity,
                });
                return;
            }
            if (BuildJudge.Shoot(ref roleData, rangeJudge, deltaTime))
            {
                onAttack_buildDotsTrigger.TriggerEvent(entityInQueryIndex, new onAttack_buildEvent { entity = entity, buildType = roleData.BTypeStr, pos = translation.Value });
            }
        }
    }

    private partial struct Build_weaponControlJob
    {
        public void Execute(int entityInQueryIndex, Entity entity, ref RoleData roleData,
            ref Translation translation, ref Rotation rotation, ref NonUniformScale nonUniformScale,
            in RangeJudgeData rangeJudge)
        {
            if (BuildJudge.Dead(ref roleData)) return;
            if (BuildJudge.Shoot(ref roleData, rangeJudge, deltaTime))
            {
                onAttack_buildDotsTrigger.TriggerEvent(entityInQueryIndex, new onAttack_buildEvent { entity = entity, buildType = roleData.BTypeStr, pos = translation.Value });
            }
        }
    }

    /// <summary>The shooting and dying rules that buildings and their weapons share.</summary>
    private static class BuildJudge
    {
        /// <summary>True once, when HP has reached 0; the building is Dead from then on.</summary>
        public static bool Dead(ref RoleData roleData)
        {
            if (roleData.State == RoleState.Dead) return false;
            if (roleData.HP > 0) return false;
            roleData.State = RoleState.Dead;
            return true;
        }

        /// <summary>True when a shot is due: a target in attack range and the interval run out.</summary>
        public static bool Shoot(ref RoleData roleData, in RangeJudgeData rangeJudge, float deltaTime)
        {
            if (roleData.State == RoleState.Dead) return false;
            if (rangeJudge.Type != RangeType.InAtk)
            {
                roleData.shootTime = 0;
                return false;
            }
            roleData.shootTime += deltaTime;
            if (roleData.shootTime < roleData.shootDelay + roleData.AtkSd) return false;
            roleData.shootTime = roleData.shootDelay;
            return true;
        }
    }
}
