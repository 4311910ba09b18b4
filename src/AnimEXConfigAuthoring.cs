/*
 * Bakes the per-unit visual settings set in the Inspector into a RoleAndBuildEXConfig component
 * during GameObject-to-entity conversion. The component holds the attack, death, bullet and hit
 * effect names, each with its scale, rotation and offset, plus the shadow settings, bullet speed
 * and movement type, hit zone and size.
 */
using Unity.Entities;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;

class AnimEXConfigAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public bool IsRole;
    /// <summary>
    /// The name fields default to the literal text "Null", not to a null reference, so an unset
    /// effect name is still a non-null string.
    /// </summary>
    public string TypeName = "Null";
    public float ShadowScale = 1;
    public bool OpenShadow;
    public float3 ShadowOffset;
    public float3 Size;
    public string AtkVFXName = "Null";
    public float AtkScale = 1;
    public float AtkRot;
    public float3 AtkOffset;
    public string DeathVFXName = "Null";
    public float DeathScale = 1;
    public float DeathRot;
    public float3 DeathOffset;
    public string BulletVFX = "Null";
    public float BulletScale = 1;
    public float BulletShootSpeed = 5;
    public BulletMoveType BMoveType;
    public float3 BulletOffset;
    public float BulletRot;
    public float BulletShootRot;
    public string HitVFX = "Null";
    public float HitScale = 1;
    public float HitRot;
    public float3 HitOffset;
    public float HitZone;
    [Header("比例(爆炸特效与实际范围)")]
    public float Ratio;
    /// <summary>
    /// Values are copied once at conversion, so changing these fields later does not reach an
    /// entity that has already been converted.
    /// </summary>
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        // Some names differ between the two sides: AtkVFXName is stored as AtkVFX and DeathVFXName
        // as DeathVFX.
        dstManager.AddComponentData(entity, new RoleAndBuildEXConfig
        {
            IsRole = IsRole,
            TypeName = TypeName,
            Size = Size,
            AtkVFX = AtkVFXName,
            AtkScale = AtkScale,
            AtkRot = AtkRot,
            AtkOffset = AtkOffset,
            DeathVFX = DeathVFXName,
            DeathScale = DeathScale,
            DeathRot = DeathRot,
            DeathOffset = DeathOffset,
            OpenShadow = OpenShadow,
            ShadowScale = ShadowScale,
            ShadowOffset = ShadowOffset,
            BulletVFX = BulletVFX,
            BMoveType = BMoveType,
            BulletScale = BulletScale,
            BulletOffset = BulletOffset,
            BulletRot = BulletRot,
            BulletShootRot = BulletShootRot,
            BulletShootSpeed = BulletShootSpeed,
            HitVFX = HitVFX,
            HitScale = HitScale,
            HitRot = HitRot,
            HitOffset = HitOffset,
            HitZone = HitZone
        });
    }
}
