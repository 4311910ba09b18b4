/*
 * Holds a building's identifier, stand position, parameters and skill ID list, with equality
 * defined on the skill list alone.
 */
using System.Collections.Generic;
using UnityEngine;

public struct Build : System.IEquatable<Build>
{
    ///<summary> 唯一标识</summary>
    public string BID;

    ///<summary>站位  </summary>
    public POR Por;

    ///<summary>建筑参数 </summary>
    public RoleParam BParam;

    ///<summary>技能ID列表 </summary>
    public System.Collections.Generic.List<string> Skills;

    public override bool Equals(object obj) => obj is Build other && this.Equals(other);

    /// <summary>
    /// List&lt;string&gt; does not override Equals, so two Builds are equal only when they share
    /// the same Skills list instance or both are null.
    /// </summary>
    public bool Equals(Build other) => System.Collections.Generic.EqualityComparer<System.Collections.Generic.List<string>>.Default.Equals(this.Skills, other.Skills);

    public override int GetHashCode() => -14218987 + System.Collections.Generic.EqualityComparer<System.Collections.Generic.List<string>>.Default.GetHashCode(this.Skills);
}
