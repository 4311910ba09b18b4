using UnityEngine;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Plugins;
namespace DG.Tweening
{
    /// <summary>
    /// Adds DOTween-Pro shortcuts
    /// </summary>
    public static class DOTweenProShortcuts
    {
        #region Static Constructor

        /// <summary>
        /// Constructing a SpiralPlugin once here runs before any shortcut below is used, so
        /// SpiralPlugin.Get() has an instance to return.
        /// </summary>
        static DOTweenProShortcuts()
        {
            new SpiralPlugin();
        }

        #endregion

        #region Transform

        /// <summary>Tweens a Transform's localPosition in a spiral, animating its "depth" using a single plugin</summary>
        /// <param name="duration">The duration of the tween</param><param name="mode">If <see cref="SpiralMode.Expand"/> it moves away from the center over time, otherwise it moves towards it</param>
        /// <param name="axis">The axis around which the spiral rotates (default: Vector3.forward</param>
        /// <param name="speed">The speed of the spiral</param><param name="frequency">The frequency of the spiral</param>
        /// <param name="depth">The depth of the spiral</param>
        /// <param name="snapping">If TRUE the tween will smoothly snap all values to integers</param>
        public static Tweener DOSpiral(
            this Transform target, float duration, Vector3? axis = null,
            SpiralMode mode = SpiralMode.Expand, float speed = 1, float frequency = 10, float depth = 0,
            bool snapping = false
        )
        {
            // A zero speed is replaced by 1, so the spiral always advances; a call with speed 0
            // behaves like the default.
            if (Mathf.Approximately(speed, 0)) speed = 1;
            // A null or zero axis falls back to Vector3.forward, because a zero vector gives the
            // spiral no plane to rotate in.
            if (axis == null || axis == Vector3.zero) axis = Vector3.forward;
            // The tween reads and writes localPosition, so the spiral is relative to the parent,
            // and the axis is passed as the end value the plugin works from.
            var t = DOTween.To(SpiralPlugin.Get(),
                () => target.localPosition, x => target.localPosition = x,
                axis.Value, duration
            ).SetTarget(target);
            // Plugin options are set after DOTween.To returns, so they overwrite whatever defaults
            // the plugin used when the tween was created.
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }

        #endregion

        #region Rigidbody

        /// <summary>
        /// Tweens a Rigidbody's position in a spiral, animating its "depth" using a single plugin
        /// (thus creating the effect of the object both rotating around and approaching/receding from its original position), using RigidBody.MovePosition,
        /// and also optionally allows you to set the spiral speed, frequency, and depth.
        /// Make sure to enable Rigidbody interpolation to get a smooth effect (see: https://docs.unity3d.com/Manual/rigidbody-interpolation.html)
        /// Returns a Tweener.
        /// </summary>
        /// <param name="target">The rigidbody to move</param><param name="duration">The duration of the tween</param>
        /// <param name="mode">If <see cref="SpiralMode.Expand"/> it moves away from the center over time, otherwise it moves towards it</param>
        /// <param name="axis">The axis around which the spiral rotates (default: Vector3.forward</param>
        /// <param name="speed">The speed of the spiral</param><param name="frequency">The frequency of the spiral</param>
        /// <param name="depth">The depth of the spiral</param>
        /// <param name="snapping">If TRUE the tween will smoothly snap all values to integers</param>
        public static Tweener DOSpiral(
            this Rigidbody target, float duration, Vector3? axis = null,
            SpiralMode mode = SpiralMode.Expand, float speed = 1, float frequency = 10, float depth = 0,
            bool snapping = false
        )
        {
            // Same guards as the Transform version: zero speed becomes 1 and a missing or zero
            // axis becomes Vector3.forward.
            if (Mathf.Approximately(speed, 0)) speed = 1;
            if (axis == null || axis == Vector3.zero) axis = Vector3.forward;
            // Writes go through MovePosition and reads use world position, so the spiral moves
            // with physics and in world space rather than parent space.
            var t = DOTween.To(SpiralPlugin.Get(), () => target.position, target.MovePosition, axis.Value, duration)
                .SetTarget(target);
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }

        #endregion
    }
}
