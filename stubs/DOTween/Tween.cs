// DOTween animation library replacement: tweens and sequences that src uses, ticked each frame over the loop's time.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Tweens default to OutQuad and sequences to Linear; any other curve is not used by the game.
    public enum Ease { Linear, OutQuad }

    /// <summary>
    /// Only two of DOTween's modes exist here; WorldAxisAdd and LocalAxisAdd are absent.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal Object target;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal bool isIndependentUpdate;
        internal bool active = true;
        internal bool playing = true;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal float seqStart;
        internal float seqLocal = -1f;
        private float elapsed;
        private int completedLoops;

        internal abstract float Duration { get; }

        internal abstract void Render(float time);

        internal abstract void Rewind();

        // A tween whose Unity target was destroyed is killed instead of touching it (Unity null rule).
        internal virtual bool TargetGone
        {
            get { return (object)target != null && target == null; }
        }

        protected float Eased(float time, float duration)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float x = time / duration;
            return ease == Ease.Linear ? x : x * (2f - x);
        }

        internal void Advance(float dt)
        {
            float d = Duration;
            elapsed += dt;
            while (d > 0f && elapsed >= d && (loops < 0 || completedLoops + 1 < loops))
            {
                Render(d);
                elapsed -= d;
                completedLoops++;
                Rewind();
            }
            bool done = loops >= 0 && elapsed >= d;
            Render(done ? d : elapsed);
            if (onUpdate != null)
            {
                onUpdate();
            }
            if (done)
            {
                DOTween.Kill(this);
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly float duration;
        private Vector3 endValue;
        private Vector3 startValue;
        private Vector3 last;
        private bool started;
        internal bool shortRotation;
        internal bool blendable;

        internal Tweener(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        // The start value is read when the tween first runs, so a tween appended to a sequence starts where the one before it ended.
        internal override void Render(float time)
        {
            if (TargetGone)
            {
                return;
            }
            if (!started)
            {
                started = true;
                startValue = blendable ? Vector3.zero : getter();
                if (shortRotation)
                {
                    endValue = startValue + new Vector3(Wrap(endValue.x - startValue.x), Wrap(endValue.y - startValue.y), Wrap(endValue.z - startValue.z));
                }
            }
            Vector3 v = Vector3.LerpUnclamped(startValue, endValue, Eased(time, duration));
            if (blendable)
            {
                setter(v - last);
                last = v;
            }
            else
            {
                setter(v);
            }
        }

        internal override void Rewind()
        {
            last = Vector3.zero;
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private float duration;
        private float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool TargetGone
        {
            get { return children.Exists(c => c.TargetGone); }
        }

        internal void Append(Tween t)
        {
            Add(t, duration);
        }

        internal void Join(Tween t)
        {
            Add(t, lastStart);
        }

        internal void AppendInterval(float interval)
        {
            duration += interval;
        }

        private void Add(Tween t, float start)
        {
            DOTween.Detach(t);
            t.seqStart = start;
            lastStart = start;
            duration = Math.Max(duration, start + t.Duration);
            children.Add(t);
        }

        internal override void Render(float time)
        {
            float at = Eased(time, duration) * duration;
            foreach (Tween c in children)
            {
                if (at < c.seqStart)
                {
                    continue;
                }
                float local = Math.Min(at - c.seqStart, c.Duration);
                if (local == c.seqLocal)
                {
                    continue;
                }
                c.seqLocal = local;
                c.Render(local);
                if (c.onUpdate != null)
                {
                    c.onUpdate();
                }
                if (local >= c.Duration && c.onComplete != null)
                {
                    c.onComplete();
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (children[i].seqLocal > 0f)
                {
                    children[i].Render(0f);
                }
                children[i].seqLocal = -1f;
                children[i].Rewind();
            }
        }
    }

    /// <summary>
    /// Unlike DOTween's static class, only Sequence is public here, with no Init, KillAll, Kill by
    /// target or global settings.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenRunner runner;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        // The first tween makes the hidden ticking object, as DOTween does; it is made again after the scene was cleared.
        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Kill(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        // A tween added to a sequence is run by the sequence from then on.
        internal static void Detach(Tween t)
        {
            tweens.Remove(t);
        }

        /// <summary>
        /// Every tween ticks in Update; there are no late, fixed or manual update types as DOTween
        /// offers.
        /// </summary>
        internal static void Tick()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    Kill(t);
                }
                else if (t.playing)
                {
                    t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick();
        }
    }
}
