using Unity.Entities;

// 路牌生成请求：SpawnerMapSystem_PartB 据此填写 RoadSignDirData 后移除
public struct RoadSignSpawnerData : IComponentData
{
}
