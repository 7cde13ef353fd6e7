// Small working replacement for the tween library (not its code): the members the scripts call.
// Tweens advance with the engine's frames on its clock.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear, InOutSine, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float delay, duration, time;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        internal bool started, killed;
    }

    public class Tweener : Tween { }

    public static class TweenSettings
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// The overshoot is ignored in this stub, unlike the tween library, where it shapes the
        /// Back eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween => t.SetEase(ease);
        /// <summary>
        /// Amplitude and period are ignored in this stub, unlike the tween library, where they
        /// shape the Elastic eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween => t.SetEase(ease);

        /// <summary>Runs once, when the tween ends.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenShortcuts
    {
        static Tweener Make(UnityEngine.Object target, float duration, Action begin, Action<float> apply) =>
            TweenManager.Add(new Tweener { target = target, duration = duration, begin = begin, apply = apply });

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            var start = Vector3.zero;
            return Make(t, duration, () => start = t.position, e => t.position = Vector3.LerpUnclamped(start, end, e));
        }

        static Tweener Float(UnityEngine.Object target, float end, float duration, Func<float> get, Action<float> set)
        {
            float start = 0;
            return Make(target, duration, () => start = get(), e => set(start + (end - start) * e));
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration) =>
            Float(t, end, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z));

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            var start = Vector3.zero;
            return Make(t, duration, () => start = t.localScale, e => t.localScale = Vector3.LerpUnclamped(start, end, e));
        }

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            Float(t, end, duration, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z));

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            var start = Quaternion.identity;
            var startEuler = Vector3.zero;
            return Make(t, duration, () => { start = t.rotation; startEuler = t.eulerAngles; }, e =>
            {
                if (mode == RotateMode.Fast) t.rotation = Quaternion.Slerp(start, Quaternion.Euler(end), e);
                else if (mode == RotateMode.FastBeyond360) t.rotation = Quaternion.Euler(Vector3.LerpUnclamped(startEuler, end, e));
                else t.rotation = Quaternion.Euler(end * e) * start;
            });
        }

        /// <summary>
        /// Snapping is ignored in this stub, unlike the tween library, which rounds the tweened
        /// values to whole numbers when it is set.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var start = Vector3.zero;
            return Make(t, duration, () => start = t.position, e => t.position = Paths.Jump(start, end, jumpPower, numJumps, e));
        }

        public static Tweener DOJump(this Rigidbody body, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var start = Vector3.zero;
            return Make(body, duration, () => start = body.position, e => body.position = Paths.Jump(start, end, jumpPower, numJumps, e));
        }

        /// <summary>Swings the rotation around its start value and comes back to it.</summary>
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // Elasticity is ignored in this stub, while the tween library uses it for how far the
            // punch swings back past its start.
            var start = Quaternion.identity;
            return Make(t, duration, () => start = t.rotation, e => t.rotation = start * Quaternion.Euler(punch * Paths.Punch(vibrato, e)));
        }

        /// <summary>Shakes the scale around its start value and ends on it.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // Vibrato and randomness are ignored in this stub, unlike the tween library, which
            // uses them for the number of shakes and their spread of directions. Here a fresh
            // random offset is picked on every frame instead.
            var start = Vector3.zero;
            return Make(t, duration, () => start = t.localScale, e => t.localScale = start + Vector3.Scale(strength, Paths.Shake(fadeOut, e)));
        }

        /// <summary>Types the text in.</summary>
        public static Tweener DOText(this Text text, string end, float duration) =>
            Make(text, duration, null, e => text.text = end.Substring(0, (int)Math.Round(end.Length * Mathf.Clamp01(e))));

        public static int DOKill(this Transform t) => TweenManager.Kill(t);
    }
}

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener Add(Tweener t)
        {
            tweens.Add(t);
            return t;
        }

        public static int Kill(UnityEngine.Object target)
        {
            var killed = tweens.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToList();
            foreach (var t in killed) t.killed = true;
            return killed.Count;
        }

        /// <summary>A tween takes its start value when its delay ends; one whose target is destroyed stops quietly.</summary>
        public static void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed || !t.target) { t.killed = true; continue; }
                t.time += Time.deltaTime;
                if (t.time < t.delay) continue;
                try { Advance(t); }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        static void Advance(Tween t)
        {
            if (!t.started)
            {
                t.started = true;
                t.begin?.Invoke();
            }
            float run = t.time - t.delay;
            if (t.duration > 0 && (t.loops < 0 || run < t.duration * t.loops))
            {
                int loop = (int)(run / t.duration);
                float part = run / t.duration - loop;
                t.apply(Easing.Apply(t.ease, t.loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - part : part));
                return;
            }
            bool back = t.loopType == LoopType.Yoyo && t.loops % 2 == 0;
            t.apply(back ? 0 : 1);
            t.killed = true;
            t.onComplete?.Invoke();
        }
    }

    internal static class Easing
    {
        public static float Apply(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                default: return t * (2 - t);
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>The shapes of the jump, punch and shake tweens over the eased time e from 0 to 1.</summary>
    internal static class Paths
    {
        public static Vector3 Jump(Vector3 start, Vector3 end, float power, int jumps, float e) =>
            Vector3.LerpUnclamped(start, end, e) + Vector3.up * power * Mathf.Abs(Mathf.Sin(Mathf.PI * jumps * e));

        public static float Punch(int vibrato, float e) => e >= 1 ? 0 : (1 - e) * Mathf.Sin(Mathf.PI * vibrato * e);

        public static Vector3 Shake(bool fadeOut, float e)
        {
            if (e >= 1) return Vector3.zero;
            float fade = fadeOut ? 1 - e : 1;
            return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * fade;
        }
    }
}
