/*
 * Copies sixteen Inspector fields of role and building stats, one for one, into a RoleParam
 * component on the converted entity.
 */
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

[DisallowMultipleComponent]
internal class RoleParamAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public FixedString32 RType;
    public POR Por;

    public float HP;
    public float Def;
    public float Atk;

    public float AtkSd;
    public float MoveSd;

    public float EyeRange;
    public float AtkRange;

    public float Crt;

    public AtkType bulletType;
    public float shootGap;
    public float shootDelay;

    /// <summary>
    /// Convert copies isBuild, level and BType the same way whatever isBuild holds; it never
    /// branches on it.
    /// </summary>
    public bool isBuild;
    public int level;
    public BuildType BType;
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        // Starts from a new RoleParam, so a field added to RoleParam but not assigned below stays
        // at its default on every converted entity.
        RoleParam param = new RoleParam();
        param.RType = RType;
        param.Por = Por;
        param.HP = HP;
        param.Def = Def;
        param.Atk = Atk;
        param.AtkSd = AtkSd;
        param.MoveSd = MoveSd;
        param.EyeRange = EyeRange;
        param.AtkRange = AtkRange;
        param.Crt = Crt;
        param.bulletType = bulletType;
        param.shootGap = shootGap;
        param.shootDelay = shootDelay;
        param.isBuild = isBuild;
        param.level = level;
        param.BType = BType;
        dstManager.AddComponentData(entity, param);
    }
}
