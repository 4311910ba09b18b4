/*
 * The battle's event handlers: an attack trigger (a unit's attack clip or a building's shot)
 * becomes a BulletData entity that BulletControlSystem moves and reports; a hit lowers HP; a death
 * plays its effect, and a fallen castle ends the game.
 */
using System;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using Unity.GPUAnimation;
using UnityEngine;

public partial class DOTS_GameHandler
{
    /// <summary>Doubles the damage of a critical hit.</summary>
    public const float CritMultiple = 2;

    private void DOTS_OnAnimTrigger(object sender, EventArgs e)
    {
        var arg = e as SimpleAnimSystem.DotsParam_TriggerEventArgs;
        if (arg.mark != AnimMark.Attack) return;
        Shoot(arg.entity);
    }

    private void DOTS_OnBuildAttackTrigger(object sender, EventArgs e)
    {
        var arg = e as DotsBuildAttack_EventArgs;
        Shoot(arg.entity);
    }

    /// <summary>
    /// A bullet from the shooter toward its RangeJudgeData target: melee and magic hits land
    /// at once, ranged bullets fly at BulletShootSpeed.
    /// </summary>
    private void Shoot(Entity shooter)
    {
        if (!DstManager.Exists(shooter) || !DstManager.HasComponent<RangeJudgeData>(shooter)) return;
        var judge = DstManager.GetComponentData<RangeJudgeData>(shooter);
        if (judge.TargetEntity == Entity.Null || !DstManager.Exists(judge.TargetEntity)) return;
        var roleData = DstManager.GetComponentData<RoleData>(shooter);
        var config = DstManager.GetComponentData<RoleAndBuildEXConfig>(shooter);
        float3 from = DstManager.GetComponentData<Translation>(shooter).Value;
        float3 to = DstManager.GetComponentData<Translation>(judge.TargetEntity).Value;
        quaternion rot = quaternion.LookRotationSafe(to - from, math.up());
        bool ranged = roleData.AtkType == AtkType.Far_Single || roleData.AtkType == AtkType.Far_Zone;
        float time = ranged ? math.distance(from, to) / math.max(0.1f, config.BulletShootSpeed) : 0;

        VFXManager.Instance.PlayVFX(config.AtkVFX.ToString(), from + config.AtkOffset, rot, config.AtkScale);
        Entity bullet = DstManager.CreateEntity();
        DstManager.AddComponentData(bullet, new BulletData
        {
            AType = roleData.AtkType, BType = config.BMoveType, BulletVFX = config.BulletVFX,
            HitVFX = config.HitVFX, HitScale = config.HitScale, HitRot = config.HitRot, HitZone = config.HitZone,
            ShootRot = config.BulletShootRot, Por = roleData.Por, Or = shooter, Target = judge.TargetEntity,
            OrgPos = from + config.BulletOffset, TargetPos = to, Atk = roleData.Atk, MoveSd = config.BulletShootSpeed,
            Crt = roleData.Crt, MaxTime = time, Targetime = time,
        });
        DstManager.AddComponentData(bullet, new Translation { Value = from + config.BulletOffset });
        DstManager.AddComponentData(bullet, new Rotation { Value = rot });
        DstManager.AddComponent<Tag_Inited>(bullet);
    }

    /// <summary>
    /// The attack, doubled on a critical hit and less the target's defence, lowers the target's
    /// HP, or every opposing unit's within HitZone when it is above 0.
    /// </summary>
    private void DOTS_OnBulletHited(object sender, EventArgs e)
    {
        var arg = e as BulletControlSystem.DotsParam_EventArgs_BulletHit;
        float atk = UnityEngine.Random.value < arg.crt ? arg.atk * CritMultiple : arg.atk;
        if (arg.HitZone > 0)
        {
            var targets = bulletTargetQuery.ToEntityArray(Unity.Collections.Allocator.Temp);
            foreach (var target in targets)
            {
                var data = DstManager.GetComponentData<RoleData>(target);
                if (data.Por != arg.por && data.Por != POR.Neutral &&
                    math.distance(DstManager.GetComponentData<Translation>(target).Value, arg.pos) <= arg.HitZone)
                    Damage(target, atk);
            }
            targets.Dispose();
        }
        else if (DstManager.Exists(arg.entity) && DstManager.HasComponent<RoleData>(arg.entity))
        {
            Damage(arg.entity, atk);
        }
        VFXManager.Instance.PlayVFX(arg.HitVFX.ToString(), arg.pos, arg.rot, arg.HitScale);
    }

    private void Damage(Entity target, float atk)
    {
        var data = DstManager.GetComponentData<RoleData>(target);
        if (data.HP <= 0) return;
        data.HP = math.max(0, data.HP - math.max(0, atk - data.Def));
        DstManager.SetComponentData(target, data);
        ShowCastleHP(data);
    }

    /// <summary>Shows a castle's HP on its bar at the top of the battle screen.</summary>
    public static void ShowCastleHP(RoleData data)
    {
        if (data.isBuild && GameManager.Instance != null &&
            (data.BBaseType == MapBlockType.Player_castle1 || data.BBaseType == MapBlockType.Enemy_castle1 || data.BBaseType == MapBlockType.Enemy_BossCastle1))
        {
            GameManager.Instance.SetHP(data.BBaseType, data);
        }
    }

    /// <summary>
    /// eventType 0 is a unit's death (its death effect plays; RoleAndBuildControlSystem removes
    /// the body), 1 a building's: when Player_castle1 falls the player loses, when Enemy_castle1 or
    /// Enemy_BossCastle1 falls the player wins.
    /// </summary>
    private void DOTS_OnDead(object sender, EventArgs e)
    {
        var arg = e as DotsRoleDead_EventArgs;
        if (arg.eventType == 0)
        {
            int index = Singleton<RoleAndBuildManager>.Instance.RolePrefNameIndex.IndexOf(arg.roleType);
            if (index >= 0)
            {
                var config = Singleton<RoleAndBuildManager>.Instance.RolePrefList[index].GetComponent<AnimEXConfigAuthoring>();
                VFXManager.Instance.PlayVFX(config.DeathVFXName, (Vector3)(arg.pos + config.DeathOffset), quaternion.identity, config.DeathScale);
            }
            return;
        }
        VFXManager.Instance.PlayVFX("Dead", arg.pos, quaternion.identity, 2);
        bool won;
        switch (arg.buildType)
        {
            case MapBlockType.Player_castle1: won = false; break;
            case MapBlockType.Enemy_castle1:
            case MapBlockType.Enemy_BossCastle1: won = true; break;
            default: return;
        }
        var state = GetSingleton<GameStateData>();
        if (state.state != GameState.Playing) return;
        state.state = GameState.GameOver;
        SetSingleton(state);
        OnGameOver?.Invoke(this, new DotsParam_EventArgs { BoolParam = won, PosParam = arg.pos });
    }
}
