// Stand-in for DOTween Pro's spiral plugin (DG.Tweening.Plugins.SpiralPlugin): circles around the start position on the plane normal to the axis.
using System;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum SpiralMode
    {
        /// <summary>Moves away from the centre over time.</summary>
        Expand,
        /// <summary>Starts away from the centre and comes back to it by the end.</summary>
        ExpandThenContract
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct SpiralOptions
    {
        public float depth, frequency, speed;
        public SpiralMode mode;
        public bool snapping;
    }
}

namespace DG.Tweening.Plugins
{
    /// <summary>
    /// The end value is the spiral's axis. At elapsed time t the radius is speed * t (Expand) and
    /// the angle frequency * t radians around the axis; depth moves along the axis over the duration.
    /// </summary>
    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        static SpiralPlugin instance;
        public SpiralPlugin() { instance = this; }
        public static SpiralPlugin Get() => instance ??= new SpiralPlugin();

        public override Vector3 Evaluate(SpiralOptions o, Tween t, Vector3 center, Vector3 axis, float k, float elapsed)
        {
            float duration = t.Duration(false);
            float time = Math.Min(elapsed, duration);
            Vector3 n = axis.normalized;
            Vector3 u = Vector3.Cross(n, Math.Abs(n.y) < 0.99f ? Vector3.up : Vector3.right).normalized;
            Vector3 v = Vector3.Cross(n, u);
            float radius = o.mode == SpiralMode.Expand ? o.speed * time : o.speed * (time <= duration / 2 ? time : duration - time);
            float angle = o.frequency * time;
            Vector3 p = center + (u * Mathf.Cos(angle) + v * Mathf.Sin(angle)) * radius + n * (o.depth * (duration > 0 ? time / duration : 1));
            if (o.snapping) p = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
            return p;
        }
    }
}
