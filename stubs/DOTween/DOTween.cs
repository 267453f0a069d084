// Stand-in for DOTween (DG.Tweening): tweens move their target's value over their duration (linearly, whatever
// the Ease), honour SetDelay, fire OnStart when they first play and OnComplete at the end; a Sequence plays
// its parts in order; CompleteAll and WaitForCompletion as in DOTween. FrameDriver updates the tweens once a
// frame, after the coroutines; a tween made during a frame first moves on the next one.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutSine,
        OutQuad,
        OutCubic,
        InOutQuart,
        OutQuint,
        InExpo,
        OutExpo,
        InCirc,
        OutCirc
    }

    public abstract class Tween
    {
        internal float delay;
        internal bool started;
        internal bool completed;
        internal bool killed;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal int createdFrame = FrameDriver.thisFrame;

        // Moves on by dt and returns the time left over once complete (for a sequence's next part).
        internal abstract float Advance(float dt);

        internal abstract void Complete();

        internal void Begin()
        {
            started = true;
            Call(onStart);
        }

        internal void End()
        {
            completed = true;
            Call(onComplete);
        }

        // As DOTween's safe mode: an error inside a callback is logged and the tween goes on.
        static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;
        float elapsed;

        // setup reads the start value when the tween first plays and returns the setter for a progress 0..1.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        // As DOTween's safe mode: a tween whose target was destroyed is killed without callbacks.
        bool TargetGone()
        {
            killed |= !ReferenceEquals(target, null) && !target;
            return killed;
        }

        void Play()
        {
            if (started) return;
            apply = setup();
            Begin();
        }

        internal override float Advance(float dt)
        {
            if (completed || TargetGone()) return dt;
            elapsed += dt;
            if (elapsed < delay) return 0f;
            float t = elapsed - delay;
            if (t < duration)
            {
                Play();
                apply(t / duration);
                return 0f;
            }
            Complete();
            return t - duration;
        }

        internal override void Complete()
        {
            if (completed || TargetGone()) return;
            Play();
            apply(1f);
            End();
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> parts = new List<Tween>();
        int index;

        internal override float Advance(float dt)
        {
            if (completed || killed) return dt;
            if (!started) Begin();
            while (index < parts.Count)
            {
                dt = parts[index].Advance(dt);
                if (!parts[index].completed && !parts[index].killed) return 0f;
                index++;
            }
            End();
            return dt;
        }

        internal override void Complete()
        {
            if (completed || killed) return;
            if (!started) Begin();
            for (; index < parts.Count; index++) parts[index].Complete();
            End();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            running.Add(s);
            return s;
        }

        /// <summary>Completes every running tween at once, firing OnStart (if not yet) and OnComplete.</summary>
        public static int CompleteAll()
        {
            Tween[] list = running.ToArray();
            foreach (Tween t in list) t.Complete();
            running.RemoveAll(t => t.completed || t.killed);
            return list.Length;
        }

        internal static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            var t = new Tweener(target, duration, setup);
            running.Add(t);
            return t;
        }

        internal static float Lerp(float from, float to, float p)
        {
            return from + (to - from) * p;
        }

        internal static Vector3 Lerp(Vector3 from, Vector3 to, float p)
        {
            return new Vector3(Lerp(from.x, to.x, p), Lerp(from.y, to.y, p), Lerp(from.z, to.z, p));
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.createdFrame < FrameDriver.frame) t.Advance(dt);
            }
            running.RemoveAll(t => t.completed || t.killed);
        }

        internal static void Clear()
        {
            running.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        // Every tween here moves linearly, whatever its ease.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>The tween now plays inside the sequence, after the parts before it.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.running.Remove(t);
            s.parts.Add(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.parts.Add(new Tweener(null, interval, () => p => { }));
            return s;
        }
    }

    public static class TweenExtensions
    {
        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;

            internal WaitForTween(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting { get { return !tween.completed && !tween.killed; } }
        }

        /// <summary>Yieldable from a coroutine: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }
    }

    public static class ShortcutExtensions
    {
        // Moves the value that get reads, from where it stands when the tween first plays, to endValue.
        static Tweener MoveFloat(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return DOTween.Make(target, duration, () =>
            {
                float from = get();
                return p => set(DOTween.Lerp(from, endValue, p));
            });
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return MoveFloat(target, () => target.local.z, v => target.local.z = v, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, duration, () =>
            {
                Vector3 from = target.euler;
                return p =>
                {
                    target.euler = DOTween.Lerp(from, endValue, p);
                    target.rot = Quaternion.Euler(target.euler);
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, duration, () =>
            {
                Vector3 from = target.scale;
                return p => target.scale = DOTween.Lerp(from, endValue, p);
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return MoveFloat(target, () => target.scale.y, v => target.scale.y = v, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Make(target, duration, () =>
            {
                Vector3 from = target.local;
                return p =>
                {
                    target.local.x = DOTween.Lerp(from.x, endValue.x, p);
                    target.local.y = DOTween.Lerp(from.y, endValue.y, p);
                };
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return MoveFloat(target, () => target.local.x, v => target.local.x = v, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return MoveFloat(target, () => target.local.y, v => target.local.y = v, endValue, duration);
        }

        /// <summary>Fades the alpha of an Image, a RawImage or a TextMeshProUGUI.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return MoveFloat(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration);
        }
    }
}
