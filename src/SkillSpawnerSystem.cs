using Unity.Burst;
using Unity.Burst.Intrinsics;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Physics;
using Unity.Physics.Extensions;
using Unity.Physics.Systems;
using Unity.Transforms;
using UnityEngine;

[UpdateInGroup(typeof(InitializationSystemGroup))]
public partial class SkillSpawnerSystem : SystemBase
{
    /// <summary>
    /// Like the spawners, this starts disabled. Instance exposes the last created system for direct
    /// access.
    /// </summary>
    EndSimulationEntityCommandBufferSystem m_EntityCommandBufferSystem;
    public static SkillSpawnerSystem Instance { get; private set; }
    protected override void OnCreate()
    {
        Instance = this;
        Enabled = false;
        m_EntityCommandBufferSystem = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();
    }

    /// <summary>A stat change that ends after its duration.</summary>
    private struct TimedEffect
    {
        public Entity entity;
        public CardDataType type;
        public float value;
        public float timeLeft;
    }

    private readonly System.Collections.Generic.List<TimedEffect> timedEffects = new System.Collections.Generic.List<TimedEffect>();

    /// <summary>
    /// Ages the timed stat changes and takes each one back when its duration runs out, except from
    /// a unit or building that has died.
    /// </summary>
    protected override void OnUpdate()
    {
        for (int i = timedEffects.Count - 1; i >= 0; i--)
        {
            TimedEffect effect = timedEffects[i];
            effect.timeLeft -= Time.DeltaTime;
            timedEffects[i] = effect;
            if (effect.timeLeft > 0) continue;
            timedEffects.RemoveAt(i);
            if (EntityManager.Exists(effect.entity) && EntityManager.HasComponent<RoleData>(effect.entity))
            {
                RoleData roleData = EntityManager.GetComponentData<RoleData>(effect.entity);
                if (roleData.HP <= 0) continue;
                ChangeStat(ref roleData, effect.type, -effect.value);
                EntityManager.SetComponentData(effect.entity, roleData);
            }
        }
    }

    /// <summary>
    /// Changes the stat named by data.DataType by CurVaule on the living units or buildings that
    /// applyType selects, relative to the caster's side, within Range of pos; for Duration seconds
    /// when Duration is above 0.
    /// </summary>
    public void ApplyMagic(MagicData data, float3 pos, POR por)
    {
        var query = GetEntityQuery(ComponentType.ReadOnly<RoleData>(), ComponentType.ReadOnly<Translation>(), ComponentType.ReadOnly<Tag_Inited>());
        var entities = query.ToEntityArray(Allocator.Temp);
        foreach (Entity entity in entities)
        {
            RoleData roleData = EntityManager.GetComponentData<RoleData>(entity);
            if (roleData.HP <= 0 || !IsSelected(entity, roleData.Por, data.applyType, por)) continue;
            float3 at = EntityManager.GetComponentData<Translation>(entity).Value;
            if (math.distance(new float2(at.x, at.z), new float2(pos.x, pos.z)) > data.Range) continue;
            float applied = ChangeStat(ref roleData, data.DataType, data.CurVaule);
            EntityManager.SetComponentData(entity, roleData);
            if (data.Duration > 0)
            {
                timedEffects.Add(new TimedEffect { entity = entity, type = data.DataType, value = applied, timeLeft = data.Duration });
            }
        }
        entities.Dispose();
    }

    /// <summary>
    /// Team* are the caster's side, Enemy* the other side; *Item map resources, *All buildings,
    /// the plain ones units. AllItem, AllRole and All take both sides; OneSelf is no longer used.
    /// </summary>
    private bool IsSelected(Entity entity, POR side, ApplyType applyType, POR caster)
    {
        bool isRole = HasComponent<Tag_Role>(entity), isItem = HasComponent<Tag_Item>(entity), isBuild = HasComponent<Tag_Build>(entity);
        bool own = side == caster;
        bool opposing = !own && (side == POR.Player || side == POR.Enemy);
        switch (applyType)
        {
            case ApplyType.Team: return own && isRole;
            case ApplyType.TeamItem: return own && isItem;
            case ApplyType.TeamAll: return own && isBuild;
            case ApplyType.Enemy: return opposing && isRole;
            case ApplyType.EnemyItem: return opposing && isItem;
            case ApplyType.EnemyAll: return opposing && isBuild;
            case ApplyType.AllItem: return isItem;
            case ApplyType.AllRole: return isRole;
            case ApplyType.All: return true;
            default: return false;
        }
    }

    /// <summary>
    /// Adds value to the stat and returns what was added (HP stays between 0 and MaxHP; a castle's
    /// bar shows the new HP).
    /// </summary>
    private static float ChangeStat(ref RoleData roleData, CardDataType type, float value)
    {
        switch (type)
        {
            case CardDataType.HP:
                float hp = math.clamp(roleData.HP + value, 0, roleData.MaxHP);
                value = hp - roleData.HP;
                roleData.HP = hp;
                DOTS_GameHandler.ShowCastleHP(roleData);
                break;
            case CardDataType.Damage: roleData.Atk += value; break;
            case CardDataType.Defense: roleData.Def += value; break;
            case CardDataType.AttackRange: roleData.AtkRange += value; break;
            // AtkSd is the time between attacks, 1 / AttackSpeed.
            case CardDataType.AttackSpeed: roleData.AtkSd = 1 / math.max(0.1f, 1 / roleData.AtkSd + value); break;
            case CardDataType.CritRate: roleData.Crt += value; break;
            case CardDataType.MoveSpeed: roleData.MoveSd += value; break;
        }
        return value;
    }
}
