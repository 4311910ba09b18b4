using Unity.Entities;

public partial class RoleAndBuildSpawnerSystem_PartA
{
    private partial struct RoleAndBuildSpawnerSystem_PartA_Job
    {
        public void Execute(int entityInQueryIndex, Entity entity, in RoleSpawnerData roleSpawnerData)
        {
        }
    }
}
