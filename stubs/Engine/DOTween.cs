// Stand-in for the DOTween asset (DG.Tweening): Vector3 tweens on Transform, Image alpha and
// getter/setter pairs, sequences, loops and eases, advanced once per frame by the engine's tick.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        InOutQuad
    }

    /// <summary>
    /// DOTween's Init returns an IDOTweenInit so further settings can be chained onto it. This
    /// stub's Init returns nothing.
    /// </summary>
    public static class DOTween
    {
        internal static bool useSafeMode = true;

        // Tweens are never recycled here, so recycleAllByDefault has no effect; ErrorsOnly, the only
        // log behaviour, logs nothing for an error that safe mode takes care of.
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue)
            {
                DOTween.useSafeMode = useSafeMode.Value;
            }
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(null, getter, setter, endValue, duration);
        }
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        // Length of one loop in seconds.
        internal float duration;
        // Number of loops, -1 for ever.
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Unset;
        internal bool isRelative;
        // Set once the tween has captured its start state.
        internal bool started;
        // Set once added to a sequence, which then drives it instead of the manager.
        internal bool isNested;
        internal bool isKilled;
        // Seconds played so far, for a tween driven by the manager.
        internal float elapsed;

        internal Tween(float duration)
        {
            this.duration = duration;
            TweenManager.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Puts the tween at a position on its whole timeline (all loops); false when safe mode
        // found a destroyed target or a failing getter/setter, and the tween must be killed.
        internal abstract bool Goto(float position);

        // Finds the loop and the fraction (0 to 1) of that loop for a timeline position; the end of
        // the last loop is exactly fraction 1.
        internal void Split(float position, out int loop, out float fraction)
        {
            if (loops > 0 && position >= duration * loops)
            {
                loop = loops - 1;
                fraction = 1;
                return;
            }
            if (duration <= 0)
            {
                loop = 0;
                fraction = 1;
                return;
            }
            if (position <= 0)
            {
                loop = 0;
                fraction = 0;
                return;
            }
            loop = (int)(position / duration);
            fraction = Math.Clamp((position - loop * duration) / duration, 0f, 1f);
        }

        internal static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return x;
                case Ease.InQuad:
                    return x * x;
                case Ease.InOutQuad:
                    return x < 0.5f ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x);
                default:
                    return 1 - (1 - x) * (1 - x);
            }
        }
    }

    public class Tweener : Tween
    {
        private UnityEngine.Object target;
        private DOGetter<Vector3> getter;
        private DOSetter<Vector3> setter;
        private Vector3 endValue;
        private Vector3 start;
        private Vector3 end;
        // For rotations: bring each end angle within 180 degrees of the start one.
        internal bool shortestAngles;

        internal Tweener(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            : base(duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
        }

        internal override bool Goto(float position)
        {
            if (DOTween.useSafeMode && !ReferenceEquals(target, null) && target == null)
            {
                return false;
            }
            try
            {
                if (!started)
                {
                    started = true;
                    start = getter();
                    end = isRelative ? start + endValue : endValue;
                    if (shortestAngles)
                    {
                        end = new Vector3(Nearest(start.x, end.x), Nearest(start.y, end.y), Nearest(start.z, end.z));
                    }
                }
                int loop;
                float fraction;
                Split(position, out loop, out fraction);
                if (loopType == LoopType.Yoyo && loop % 2 == 1)
                {
                    fraction = 1 - fraction;
                }
                float e = Evaluate(ease, fraction);
                Vector3 value = e == 1 ? end : e == 0 ? start : start + (end - start) * e;
                if (loopType == LoopType.Incremental && loop > 0)
                {
                    value = value + (end - start) * loop;
                }
                setter(value);
            }
            catch (Exception)
            {
                if (DOTween.useSafeMode)
                {
                    return false;
                }
                throw;
            }
            return true;
        }

        private static float Nearest(float from, float to)
        {
            float d = (to - from) % 360;
            if (d > 180)
            {
                d -= 360;
            }
            else if (d < -180)
            {
                d += 360;
            }
            return from + d;
        }
    }

    public class Sequence : Tween
    {
        private class Entry
        {
            public float at;
            public float end;
            public Tween tween;
            public float position;
        }

        // Children ordered by start time, in insertion order for equal times.
        private List<Entry> entries = new List<Entry>();
        internal float lastInsertAt;
        // Loop and in-loop time the children were last put at.
        private int currentLoop;
        private float currentTime;

        internal Sequence()
            : base(0)
        {
        }

        internal void Add(float at, Tween t)
        {
            t.isNested = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            Entry entry = new Entry { at = at, end = at + t.FullDuration, tween = t };
            int i = entries.Count;
            while (i > 0 && entries[i - 1].at > at)
            {
                i--;
            }
            entries.Insert(i, entry);
            duration = Math.Max(duration, entry.end);
        }

        internal override bool Goto(float position)
        {
            int loop;
            float fraction;
            Split(position, out loop, out fraction);
            bool yoyo = loopType == LoopType.Yoyo;
            if (!started)
            {
                started = true;
                currentLoop = 0;
                currentTime = 0;
            }
            // Play out every loop boundary crossed, so children see each end and restart.
            while (currentLoop < loop)
            {
                bool backward = yoyo && currentLoop % 2 == 1;
                if (!Play(backward ? 0 : duration))
                {
                    return false;
                }
                currentLoop++;
                if (!yoyo && !Play(0))
                {
                    return false;
                }
            }
            while (currentLoop > loop)
            {
                bool backward = yoyo && currentLoop % 2 == 1;
                if (!Play(backward ? duration : 0))
                {
                    return false;
                }
                currentLoop--;
                if (!yoyo && !Play(duration))
                {
                    return false;
                }
            }
            if (yoyo && loop % 2 == 1)
            {
                fraction = 1 - fraction;
            }
            if (ease != Ease.Unset)
            {
                fraction = Evaluate(ease, fraction);
            }
            return Play(fraction * duration);
        }

        // Moves the children to a time within one loop: forward in start order, backward in reverse.
        private bool Play(float time)
        {
            bool forward = time >= currentTime;
            for (int k = 0; k < entries.Count; k++)
            {
                Entry entry = entries[forward ? k : entries.Count - 1 - k];
                if (!entry.tween.started && (!forward || time < entry.at))
                {
                    continue;
                }
                float local = time >= entry.end ? entry.tween.FullDuration : Math.Max(0, time - entry.at);
                if (entry.tween.started && local == entry.position)
                {
                    continue;
                }
                if (!entry.tween.Goto(local))
                {
                    return false;
                }
                entry.position = local;
            }
            currentTime = time;
            return true;
        }
    }

    // Plays the tweens that are not inside a sequence; the engine calls Tick once per frame.
    internal static class TweenManager
    {
        private static List<Tween> active = new List<Tween>();
        // Tweens created since the last tick; they start advancing on the next one.
        private static List<Tween> pending = new List<Tween>();

        internal static void Add(Tween t)
        {
            pending.Add(t);
        }

        internal static void Tick(float dt)
        {
            active.AddRange(pending);
            pending.Clear();
            if (dt > 0)
            {
                for (int i = 0; i < active.Count; i++)
                {
                    Tween t = active[i];
                    if (!t.isKilled && !t.isNested)
                    {
                        Advance(t, dt);
                    }
                }
            }
            active.RemoveAll(t => t.isKilled || t.isNested);
        }

        internal static void Clear()
        {
            foreach (Tween t in active)
            {
                t.isKilled = true;
            }
            foreach (Tween t in pending)
            {
                t.isKilled = true;
            }
            active.Clear();
            pending.Clear();
        }

        private static void Advance(Tween t, float dt)
        {
            t.elapsed += dt;
            bool done = t.loops >= 0 && t.elapsed >= t.FullDuration;
            if (!t.Goto(done ? t.FullDuration : t.elapsed))
            {
                t.isKilled = true;
                return;
            }
            if (!done)
            {
                return;
            }
            t.isKilled = true;
            if (t.onComplete == null)
            {
                return;
            }
            try
            {
                t.onComplete();
            }
            catch (Exception) when (DOTween.useSafeMode)
            {
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.lastInsertAt = s.duration;
            s.Add(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.lastInsertAt, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.lastInsertAt = atPosition;
            s.Add(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static float Duration(this Tween t)
        {
            // DOTween's Duration also takes an optional includeLoops flag, true by default. Here
            // all loops are always counted, and a tween with infinite loops gives positive
            // infinity.
            return t.FullDuration;
        }

        // A killed tween (or sequence, with the tweens in it) stops where it is.
        public static void Kill(this Tween t)
        {
            // DOTween's Kill takes an optional complete flag that first sends the tween to its
            // end. This stub has no such flag, so a killed tween stays where it is and the manager
            // never calls its onComplete.
            t.isKilled = true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            // DOTween's DOMoveX and DOMoveY also take an optional snapping flag that rounds values
            // to whole numbers. This stub has no such flag and never snaps. Only the chosen axis
            // of the end vector is used. The other two components of start and end still come from
            // the getter's full position but are discarded by the setter.
            return new Tweener(target, () => target.position, v =>
            {
                Vector3 p = target.position;
                p.x = v.x;
                target.position = p;
            }, new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.position, v =>
            {
                Vector3 p = target.position;
                p.y = v.y;
                target.position = p;
            }, new Vector3(0, endValue, 0), duration);
        }

        // Takes the shorter way round on each axis.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DORotate takes a RotateMode argument whose default, Fast, takes the
            // shortest way round. This stub has no mode argument and always behaves like that
            // default.
            Tweener t = new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
            t.shortestAngles = true;
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v =>
            {
                Vector3 s = target.localScale;
                s.y = v.y;
                target.localScale = s;
            }, new Vector3(0, endValue, 0), duration);
        }

        // Adds only the change since its previous step, so several of these on one object add up.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 moved = new Vector3(0, 0, 0);
            return new Tweener(target, () => moved, v =>
            {
                Vector3 step = v - moved;
                moved = v;
                target.localPosition = target.localPosition + step;
            }, byValue, duration);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.color.a, 0, 0), v =>
            {
                Color c = target.color;
                c.a = v.x;
                target.color = c;
            }, new Vector3(endValue, 0, 0), duration);
        }
    }
}
