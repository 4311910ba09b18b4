using Unity.Entities;

// 标记为等待初始化
[GenerateAuthoringComponent]
public struct Tag_WaitInited : IComponentData
{
    // 是否可以移除
    public bool IsRemoveAble;
}
