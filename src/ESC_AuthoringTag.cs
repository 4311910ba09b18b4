/*
 * MonoBehaviour authoring classes, each of which adds one tag component to its entity during
 * GameObject-to-entity conversion. Most add the tag with default values. Tag_BuildAuthoring copies
 * level and BType from the Inspector, and Tag_WaitInitedAuthoring copies IsRemoveAble.
 * DisallowMultipleComponent on each class keeps a GameObject from holding two copies of the same
 * authoring class, so each Convert runs at most once per class per object.
 */
using System;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

[DisallowMultipleComponent]
internal class Tag_BuildAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public int level;
    public BuildType BType;
    /// <summary>
    /// Starts from a new Tag_Build, so any Tag_Build field not set here keeps its default on every
    /// converted entity.
    /// </summary>
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        Tag_Build tag = new Tag_Build();
        tag.level = level;
        tag.BType = BType;
        dstManager.AddComponentData(entity, tag);
    }
}

[DisallowMultipleComponent]
internal class Tag_Build_weaponAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        // The tag is added with default values, so from this class only the component's presence
        // on the entity carries information.
        dstManager.AddComponentData(entity, new Tag_Build_weapon());
    }
}

[DisallowMultipleComponent]
internal class Tag_InitedAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Inited());
    }
}

[DisallowMultipleComponent]
internal class Tag_ItemAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Item());
    }
}

[DisallowMultipleComponent]
internal class Tag_MapAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Map());
    }
}

[DisallowMultipleComponent]
internal class Tag_PlayerAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Player());
    }
}

[DisallowMultipleComponent]
internal class Tag_PointAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Point());
    }
}

[DisallowMultipleComponent]
internal class Tag_RoleAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Role());
    }
}

[DisallowMultipleComponent]
internal class Tag_SkillAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Skill());
    }
}

[DisallowMultipleComponent]
internal class Tag_VirusAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Virus());
    }
}

[DisallowMultipleComponent]
internal class Tag_WaitInitedAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    /// <summary>
    /// Set in the Inspector and copied into Tag_WaitInited in Convert; within this class nothing
    /// else reads it.
    /// </summary>
    public bool IsRemoveAble;
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        Tag_WaitInited component = new Tag_WaitInited();
        component.IsRemoveAble = IsRemoveAble;
        dstManager.AddComponentData(entity, component);
    }
}

[DisallowMultipleComponent]
internal class Tag_WeaponAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        dstManager.AddComponentData(entity, new Tag_Weapon());
    }
}
