using Unity.Entities;


// 标记该角色正在等待生成
public struct Tag_WaitSpawn : IComponentData
{
    // 是否可以移除
    public bool IsRemoveAble;
}
