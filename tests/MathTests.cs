/*
 * Checks Unity.Mathematics rotation helpers and MapManager's grid-index mapping against fixed
 * expected values.
 */
using Unity.Mathematics;
using UnityEngine;
using Xunit;

public class MathTests
{
    [Fact]
    public void LookRotationSafe_FacesForwardAndFallsBackToIdentity()
    {
        var q = quaternion.LookRotationSafe(new float3(1, 0, 0), math.up());
        var f = math.mul(q, new float3(0, 0, 1));
        Assert.Equal(1, f.x, 4);
        Assert.Equal(0, f.z, 4);
        // A zero direction, and a forward direction parallel to up, both fall back to identity.
        Assert.Equal(quaternion.identity, quaternion.LookRotationSafe(float3.zero, math.up()));
        Assert.Equal(quaternion.identity, quaternion.LookRotationSafe(math.up(), math.up()));
    }

    [Fact]
    public void Nlerp_TurnsHalfwayAlongTheShortPath()
    {
        quaternion a = quaternion.identity, b = quaternion.RotateY(math.radians(90));
        var half = math.nlerp(a, b, 0.5f);
        Assert.Equal(45, ((Quaternion)half).eulerAngles.y, 2);
        // A negated quaternion is the same rotation, and nlerp takes the short path, so the
        // halfway turn is still 45 degrees.
        var negated = new quaternion(b.value * -1);
        Assert.Equal(45, ((Quaternion)math.nlerp(a, negated, 0.5f)).eulerAngles.y, 2);
    }

    [Fact]
    public void MapIndex_GivesCellPositionAndGridIndex()
    {
        Assert.Equal(new Vector3(-4, 0, -6), MapManager.GetPos(23));
        // 123 differs from 23 by 100 and only in height, so a step of 100 in the index is one
        // layer up, which is 2 units in y.
        Assert.Equal(new Vector3(-4, 2, -6), MapManager.GetPos(123));
        Assert.Equal(new Vector3(3, 1, 2), MapManager.BlockXYZIndex(123));
    }
}
