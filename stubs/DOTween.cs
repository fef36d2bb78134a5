// A small working replacement for DOTween, not DOTween itself: only the tweens the scripts in src/
// call. Tweens take their start value on their first frame, advance by Time.deltaTime in each frame
// of the engine stand-in (from a hidden object's Update), whether or not their target is active,
// and run OnComplete once at the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InBack, InQuart, OutBounce }

    public delegate void TweenCallback();

    public class Tween
    {
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float elapsed;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;

        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            TweenRunner.Add(this);
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        internal bool Step()
        {
            apply = apply ?? begin();
            elapsed += Time.deltaTime;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(Evaluate(t));
            if (t < 1)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InBack:
                    return t * t * (2.70158f * t - 1.70158f);
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2 / 2.75f)
                    {
                        return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    }
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                default:
                    return t * (2 - t);
            }
        }
    }

    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (!runner)
            {
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Step())
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class DOTween
    {
        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tween(duration, () =>
            {
                float from = getter();
                return k => setter(from + (endValue - from) * k);
            });
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 from, Vector3 to, float k) => from + (to - from) * k;

        public static Tween DOMoveY(this Transform target, float endValue, float duration) => DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Lerp(from, endValue, k);
            });
        }

        public static Tween DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tween DOColor(this Image target, Color endValue, float duration)
        {
            return new Tween(duration, () =>
            {
                Color from = target.color;
                return k => target.color = new Color(from.r + (endValue.r - from.r) * k, from.g + (endValue.g - from.g) * k, from.b + (endValue.b - from.b) * k, from.a + (endValue.a - from.a) * k);
            });
        }

        /// <summary>Moves the camera by random offsets that fade out, then puts it back where it was.</summary>
        public static Tween DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool snapping)
        {
            // This stub ignores vibrato and randomness and takes a fresh random offset every
            // frame; in DOTween they set how many shakes occur and how much their directions vary.
            return new Tween(duration, () =>
            {
                Vector3 from = target.transform.position;
                return k =>
                {
                    Vector3 p = from + UnityEngine.Random.insideUnitSphere * strength * (1 - k);
                    target.transform.position = k >= 1 ? from : snapping ? new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z)) : p;
                };
            });
        }
    }
}
