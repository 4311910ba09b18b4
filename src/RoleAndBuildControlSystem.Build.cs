using Unity.Entities;
using Unity.Transforms;

public partial class RoleAndBuildControlSystem
{
    private partial struct BuildControlJob
    {
        public void Execute(int entityInQueryIndex, Entity entity, ref RoleData roleData,
            ref Translation translation, ref Rotation rotation,
            ref DynamicBuffer<LinkedEntityGroup> linkedEntityGroups,
            in RangeJudgeData rangeJudge)
        {
        }
    }

    private partial struct Build_weaponControlJob
    {
        public void Execute(int entityInQueryIndex, Entity entity, ref RoleData roleData,
            ref Translation translation, ref Rotation rotation, ref NonUniformScale nonUniformScale,
            in RangeJudgeData rangeJudge)
        {
        }
    }
}
