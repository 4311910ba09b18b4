using Unity.Entities;

// 标记为地图块
public struct Tag_Map : IComponentData
{
}
