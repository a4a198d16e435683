// DOTween stand-in (not the DOTween library): sequences of intervals, callbacks and tweens, the Text
// typing tween and the Transform shake, advanced by the engine's frames from a runner on a hidden
// GameObject kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;

        /// <summary>Shows the tween as it is at this time from its start.</summary>
        internal abstract void Goto(float time);
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;

        internal Tweener(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
        }

        internal override void Goto(float time) { apply(duration <= 0f ? 1f : Mathf.Clamp01(time / duration)); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float reached = -1f;

        public Sequence Append(Tween t)
        {
            items.Add((duration, t, null));
            duration += t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add((duration, null, callback));
            return this;
        }

        internal override void Goto(float time)
        {
            foreach ((float at, Tween tween, TweenCallback callback) in items)
            {
                if (callback != null && at > reached && at <= time) callback();
                if (tween != null && at <= time && at + tween.duration > reached) tween.Goto(time - at);
            }
            reached = time;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> playing = new List<Tween>();
        static Runner runner;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Play(s);
            return s;
        }

        internal static void Play(Tween t)
        {
            if (runner == null)
            {
                playing.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            playing.Add(t);
        }

        /// <summary>Advances every playing tween by the frame's time; a tween ends at its duration.</summary>
        sealed class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (Tween t in playing.ToArray())
                {
                    t.elapsed += Time.deltaTime;
                    t.Goto(t.elapsed);
                    if (t.elapsed >= t.duration) playing.Remove(t);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves the target off its start, a new direction vibrato times a second, by strength
        /// (fading out), and back to its start at the end.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            int step = -1;
            float angle = UnityEngine.Random.Range(0f, 360f);
            return new Tweener(duration, p =>
            {
                if (step < 0) start = target.localPosition;
                if (p >= 1f)
                {
                    target.localPosition = start;
                    return;
                }
                int now = (int)(p * duration * vibrato);
                if (now == step) return;
                step = now;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                float size = strength * (fadeOut ? 1f - p : 1f);
                Vector3 offset = new Vector3((float)Math.Cos(angle * Mathf.PI / 180f), (float)Math.Sin(angle * Mathf.PI / 180f)) * size;
                target.localPosition = start + offset;
            });
        }

        /// <summary>Types endValue over the duration, replacing the text it started from letter by letter.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            string start = null;
            return new Tweener(duration, p =>
            {
                if (start == null) start = target.text ?? "";
                int n = (int)Math.Round(p * endValue.Length);
                target.text = endValue.Substring(0, n) + (start.Length > n ? start.Substring(n) : "");
            });
        }
    }
}
