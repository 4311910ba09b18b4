/*
 * Holds a role's identifier, count, stand position, role data, skill IDs and buff IDs; equality
 * looks only at Skills.
 */
using System.Collections.Generic;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

public struct Role : System.IEquatable<Role>
{
    /// <summary>
    ///
    /// 唯一标识
    /// </summary>
    public string CID;

    /// <summary>
    /// 个数
    /// </summary>
    public System.Int32 Num;

    /// <summary>
    /// 站位  
    /// </summary>
    public POR Por;

    public RoleData RParam;
    /// <summary>
    /// 技能ID列表 
    /// </summary>
    public List<string> Skills;

    /// <summary>
    /// buffID列表
    /// </summary>
    public List<string> Buff;

    public override bool Equals(object obj) => obj is Role other && this.Equals(other);

    /// <summary>
    /// List&lt;string&gt; keeps reference equality, so Roles are equal only when they share one
    /// Skills list or both are null; the hash uses that same reference.
    /// </summary>
    public bool Equals(Role other) => EqualityComparer<List<string>>.Default.Equals(this.Skills, other.Skills);

    public override int GetHashCode() => -1421848681 + EqualityComparer<List<string>>.Default.GetHashCode(this.Skills);
}
