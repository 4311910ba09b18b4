// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced by the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum UpdateType { Normal, Late, Fixed, Manual }
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static bool hooked;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        internal static void Register(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.TweenUpdate += () => Update(Time.deltaTime, Time.unscaledDeltaTime);
                Engine.OnReset += () => active.Clear();
            }
            active.Add(t);
        }

        /// <summary>Advances every playing tween (the engine calls it once a frame).</summary>
        public static void Update(float delta, float unscaledDelta)
        {
            foreach (var t in active.ToList())
                if (t.active && t.isPlaying && t.sequenceParent == null)
                {
                    try { t.Advance(t.isIndependentUpdate ? unscaledDelta : delta); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            active.RemoveAll(t => !t.active);
        }

        public static Sequence Sequence() { var s = new Sequence(); Register(s); return s; }
        public static TweenerCore<T, T, TOptions> To<T, TOptions>(ABSTweenPlugin<T, T, TOptions> plugin, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration) where TOptions : struct
        {
            var t = new TweenerCore<T, T, TOptions>(getter, setter, endValue, duration, plugin);
            Register(t);
            return t;
        }
        public static TweenerCore<float, float, Plugins.Options.NoOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            To(FloatPlugin.Instance, getter, setter, endValue, duration);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            To(Vector3Plugin.Instance, getter, setter, endValue, duration);
        public static TweenerCore<Color, Color, Plugins.Options.NoOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            To(ColorPlugin.Instance, getter, setter, endValue, duration);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in active.ToList())
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.Kill(complete); n++; }
            return n;
        }
        /// <summary>
        /// Does nothing in this stub: tweens hook into the engine's frame loop on their first
        /// Register. DOTween's Init sets up its settings and update component.
        /// </summary>
        public static void Init() { }
    }

    public abstract class Tween
    {
        internal bool active = true, isPlaying = true, autoKill = DOTween.defaultAutoKill, isIndependentUpdate, started, completed;
        internal Sequence sequenceParent;
        internal float delay, elapsed, duration;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = DOTween.defaultEaseType;
        public object target;
        public object id;
        public TweenCallback onComplete, onUpdate, onStepComplete, onKill, onPlay, onStart;
        public float timeScale = 1;

        public bool IsActive() => active;
        public float Duration(bool includeLoops = true) => includeLoops && loops > 0 ? duration * loops : duration;

        internal void Advance(float dt)
        {
            if (!active) return;
            dt *= timeScale;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay; delay = 0;
            }
            if (!started) { started = true; onStart?.Invoke(); Begin(); }
            elapsed += dt;
            while (active)
            {
                if (elapsed < duration - 1e-5f || duration <= 0 && completedLoops > 0 && loops < 0)
                {
                    Apply(elapsed, false);
                    onUpdate?.Invoke();
                    return;
                }
                Apply(duration, true);
                onUpdate?.Invoke();
                completedLoops++;
                onStepComplete?.Invoke();
                if (!active) return;
                if (loops >= 0 && completedLoops >= Math.Max(1, loops))
                {
                    Finish();
                    return;
                }
                elapsed = Math.Max(0, elapsed - duration);
                NextLoop();
                if (duration <= 0) { if (loops < 0) return; }
            }
        }

        void Finish()
        {
            completed = true;
            isPlaying = false;
            onComplete?.Invoke();
            if (autoKill) Kill();
        }

        internal virtual void Begin() { }
        internal abstract void Apply(float time, bool loopEnd);
        internal virtual void NextLoop() { }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !completed) { if (!started) { started = true; Begin(); } Apply(duration, true); completed = true; onComplete?.Invoke(); }
            active = false;
            isPlaying = false;
            onKill?.Invoke();
        }
        public void Play() { if (active) isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Complete() => Kill(true);
        /// <summary>
        /// Ignores includeDelay and leaves delay as it stands. Once played, the delay has counted
        /// down to zero, so the restart plays without it. Begin also re-reads the start value from
        /// the target, so a finished tween restarts from its end value. DOTween replays the delay
        /// when asked and rewinds to the first start value.
        /// </summary>
        public void Restart(bool includeDelay = true) { elapsed = 0; completedLoops = 0; completed = false; started = false; isPlaying = true; }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - Mathf.Pow(1 - t, 4);
                case Ease.InExpo: return t == 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - Mathf.Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBounce: return 1 - Bounce(1 - t);
                // Every ease not handled above falls back to OutQuad here: the quint, elastic and
                // flash eases, InOutQuart, InOutExpo, InOutBack and InOutBounce. DOTween computes
                // each of them.
                default: return 1 - (1 - t) * (1 - t);
            }
        }
        static float Bounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1 / d1) return n1 * t * t;
            if (t < 2 / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
            if (t < 2.5 / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
            t -= 2.625f / d1; return n1 * t * t + 0.984375f;
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>Tweens a value from its start (read when the tween starts) to the end value through a plugin.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T1 startValue;
        public T2 endValue, changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal readonly ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        bool relative;
        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, ABSTweenPlugin<T1, T2, TPlugOptions> plugin)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.plugin = plugin;
            plugin.Reset(this);
        }
        internal override void Begin() { startValue = getter(); }
        internal override void Apply(float time, bool loopEnd)
        {
            float t = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1 - t;
            float e = Evaluate(ease, t);
            setter(plugin.Evaluate(plugOptions, this, startValue, endValue, e, time));
        }
        internal override void NextLoop()
        {
            if (loopType == LoopType.Incremental) startValue = getter();
        }
        public TweenerCore<T1, T2, TPlugOptions> From() { var cur = getter(); setter(plugin.ToStart(endValue)); endValue = plugin.ToEnd(cur); return this; }
        internal void SetRelative() => relative = true;
    }

    /// <summary>A timeline of tweens and callbacks; its duration is the end of its last element.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback cb)> items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> fired = new HashSet<int>();
        float appendAt;
        internal Sequence() { ease = Ease.Linear; }

        void Recalc() { duration = items.Count == 0 ? 0 : items.Max(i => i.at + (i.tween?.Duration() ?? 0)); }
        public Sequence Insert(float atPosition, Tween t)
        {
            t.sequenceParent = this; t.isPlaying = true;
            items.Add((atPosition, t, null)); Recalc(); appendAt = Math.Max(appendAt, atPosition + t.Duration());
            return this;
        }
        public Sequence Append(Tween t) => Insert(appendAt, t);
        public Sequence Join(Tween t) => Insert(items.Count > 0 ? items[items.Count - 1].at : 0, t);
        public Sequence InsertCallback(float atPosition, TweenCallback callback) { items.Add((atPosition, null, callback)); duration = Math.Max(duration, atPosition); return this; }

        internal override void Apply(float time, bool loopEnd)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var (at, tw, cb) = items[i];
                if (cb != null)
                {
                    if (time >= at && !fired.Contains(i)) { fired.Add(i); cb(); if (!active) return; }
                    continue;
                }
                if (tw == null || !tw.active || time < at) continue;
                if (!tw.started) { tw.started = true; tw.Begin(); }
                float local = Math.Min(time - at, tw.duration);
                tw.Apply(local, local >= tw.duration);
                if (local >= tw.duration && !tw.completed) { tw.completed = true; tw.onComplete?.Invoke(); }
            }
        }
        internal override void NextLoop()
        {
            fired.Clear();
            foreach (var i in items) if (i.tween != null) { i.tween.completed = false; if (loopType != LoopType.Incremental) i.tween.started = false; }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// The overshoot is ignored. DOTween uses it as the overshoot of the Back eases and the
        /// amplitude of the Elastic ones.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; return t; }
        /// <summary>-1 loops forever; 0 and 1 both play once.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        /// <summary>
        /// The update type is ignored, so every tween advances in the one per-frame Update. DOTween
        /// runs Late, Fixed and Manual tweens in their own loops.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        /// <summary>
        /// Returns the tween unchanged, so the end value stays absolute. DOTween treats a relative
        /// end value as an offset added to the start value.
        /// </summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) => s.Append(t);
    }
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.Play(); return t; }
        public static T Pause<T>(this T t) where T : Tween { t.Pause(); return t; }
        public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);
        public static void Complete(this Tween t) => t.Complete();
    }

    /// <summary>The shortcuts the game calls, on transforms, cameras and UI graphics.</summary>
    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> V(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d) => DOTween.To(g, s, end, d).SetTarget(target);
        /// <summary>
        /// Snapping is ignored here and in the other shortcuts that take it. DOTween rounds the
        /// tweened values to whole numbers when snapping is set.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> DOMove(this Transform t, Vector3 end, float d, bool snapping = false) => V(t, () => t.position, x => t.position = x, end, d);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> DOLocalMove(this Transform t, Vector3 end, float d, bool snapping = false) => V(t, () => t.localPosition, x => t.localPosition = x, end, d);
        public static TweenerCore<float, float, Plugins.Options.NoOptions> DOLocalMoveX(this Transform t, float end, float d, bool snapping = false) =>
            DOTween.To(() => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, d).SetTarget(t);
        public static TweenerCore<float, float, Plugins.Options.NoOptions> DOLocalMoveY(this Transform t, float end, float d, bool snapping = false) =>
            DOTween.To(() => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, d).SetTarget(t);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> DOScale(this Transform t, Vector3 end, float d) => V(t, () => t.localScale, x => t.localScale = x, end, d);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> DORotate(this Transform t, Vector3 end, float d) => V(t, () => t.eulerAngles, x => t.eulerAngles = x, end, d);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> DOLocalRotate(this Transform t, Vector3 end, float d) => V(t, () => t.localEulerAngles, x => t.localEulerAngles = x, end, d);
        public static TweenerCore<Color, Color, Plugins.Options.NoOptions> DOColor(this Graphic g, Color end, float d) => DOTween.To(() => g.color, c => g.color = c, end, d).SetTarget(g);
        public static TweenerCore<Color, Color, Plugins.Options.NoOptions> DOColor(this Material m, Color end, float d) => DOTween.To(() => m.color, c => m.color = c, end, d).SetTarget(m);
        public static TweenerCore<float, float, Plugins.Options.NoOptions> DOFade(this Graphic g, float end, float d) =>
            DOTween.To(() => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, d).SetTarget(g);
        public static TweenerCore<float, float, Plugins.Options.NoOptions> DOFade(this CanvasGroup g, float end, float d) => DOTween.To(() => g.alpha, a => g.alpha = a, end, d).SetTarget(g);
        public static TweenerCore<float, float, Plugins.Options.NoOptions> DOFillAmount(this Image i, float end, float d) => DOTween.To(() => i.fillAmount, a => i.fillAmount = a, end, d).SetTarget(i);

        /// <summary>Shakes around the start value with a strength that fades out, ending where it started.</summary>
        static Tweener Shake(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, float d, Vector3 strength, int vibrato)
        {
            // Seed 17 is fixed, so every shake follows the same offsets, and the randomness and
            // fadeOut arguments of the callers below are ignored, with the fade always applied;
            // DOTween picks fresh random directions on each run and honours fadeOut.
            var rnd = new System.Random(17);
            var t = DOTween.To(ShakePlugin.Instance, g, s, strength, d).SetTarget(target);
            t.plugOptions.vibrato = Math.Max(1, vibrato);
            t.plugOptions.seed = rnd.Next();
            t.ease = Ease.Linear;
            return t;
        }
        public static Tweener DOShakePosition(this Camera c, float d, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(c, () => c.transform.localPosition, x => c.transform.localPosition = x, d, new Vector3(strength, strength, strength), vibrato);
        public static Tweener DOShakePosition(this Transform t, float d, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(t, () => t.localPosition, x => t.localPosition = x, d, new Vector3(strength, strength, strength), vibrato);
        public static Tweener DOShakeScale(this Transform t, float d, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, () => t.localScale, x => t.localScale = x, d, new Vector3(strength, strength, strength), vibrato);
        public static Tweener DOShakeScale(this Transform t, float d, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, () => t.localScale, x => t.localScale = x, d, strength, vibrato);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
    }

    // ---- value plugins ----
    class FloatPlugin : ABSTweenPlugin<float, float, Plugins.Options.NoOptions>
    {
        public static readonly FloatPlugin Instance = new FloatPlugin();
        public override float Evaluate(Plugins.Options.NoOptions o, Tween t, float s, float e, float k, float time) => s + (e - s) * k;
    }
    class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, Plugins.Options.NoOptions>
    {
        public static readonly Vector3Plugin Instance = new Vector3Plugin();
        public override Vector3 Evaluate(Plugins.Options.NoOptions o, Tween t, Vector3 s, Vector3 e, float k, float time) => s + (e - s) * k;
    }
    class ColorPlugin : ABSTweenPlugin<Color, Color, Plugins.Options.NoOptions>
    {
        public static readonly ColorPlugin Instance = new ColorPlugin();
        public override Color Evaluate(Plugins.Options.NoOptions o, Tween t, Color s, Color e, float k, float time) => s + (e - s) * k;
    }
    struct ShakeOptions { public int vibrato, seed; }
    class ShakePlugin : ABSTweenPlugin<Vector3, Vector3, ShakeOptions>
    {
        public static readonly ShakePlugin Instance = new ShakePlugin();
        public override Vector3 Evaluate(ShakeOptions o, Tween t, Vector3 s, Vector3 strength, float k, float time)
        {
            if (k >= 1) return s;
            int step = (int)(k * o.vibrato);
            var r = new System.Random(o.seed + step);
            float fade = 1 - k;
            return s + new Vector3((float)(r.NextDouble() * 2 - 1) * strength.x, (float)(r.NextDouble() * 2 - 1) * strength.y, (float)(r.NextDouble() * 2 - 1) * strength.z) * fade;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Core
{
    /// <summary>Computes a tween's value at eased position k (0..1) between its start and end.</summary>
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public virtual void Reset(TweenerCore<T1, T2, TPlugOptions> t) { }
        public abstract T1 Evaluate(TPlugOptions options, Tween t, T1 startValue, T2 endValue, float easedPosition, float elapsed);
        public virtual T1 ToStart(T2 end) => (T1)(object)end;
        public virtual T2 ToEnd(T1 value) => (T2)(object)value;
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}
