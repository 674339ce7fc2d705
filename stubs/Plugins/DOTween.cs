// Stands in for DOTween (DG.Tweening): a small tween engine on the frame loop with the calls and eases the game uses.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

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
        Default,
        Verbose,
        ErrorsOnly
    }

    public enum Ease
    {
        OutSine,
        OutQuad,
        OutCubic,
        OutQuart,
        OutQuint,
        OutExpo,
        OutCirc
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action<float> apply;
    }

    public class Tweener : Tween
    {
        internal bool beyond360;
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        /// <summary>
        /// Ignores its arguments here, so the update loop always runs in safe mode whatever
        /// useSafeMode says; DOTween applies them as its default recycling, safe mode and log
        /// behaviour.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
        }

        // Rotates through the Euler angles from the current rotation to endValue: each angle the shortest way, or with
        // its extra turns after SetOptions(false).
        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
        {
            Vector3 start = getter().eulerAngles;
            Tweener tween = null;
            tween = Add(null, duration, t =>
            {
                Vector3 change = endValue - start;
                if (!tween.beyond360)
                    change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
                setter(Quaternion.Euler(start + change * t));
            });
            return tween;
        }

        static float Shortest(float degrees)
        {
            return ((degrees % 360f) + 540f) % 360f - 180f;
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.OutCubic: return (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.OutQuart: return 1 - (t - 1) * (t - 1) * (t - 1) * (t - 1);
                case Ease.OutQuint: return (t - 1) * (t - 1) * (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                default: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
            }
        }
    }

    // Moves every tween on by the scaled frame time; a tween whose target is destroyed or that throws is killed (safe mode).
    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween tween in DOTween.tweens.ToArray())
            {
                try
                {
                    if ((object)tween.target != null && tween.target == null)
                    {
                        DOTween.tweens.Remove(tween);
                        continue;
                    }
                    tween.elapsed += Time.deltaTime;
                    bool done = tween.elapsed >= tween.duration;
                    tween.apply(done ? 1f : DOTween.Evaluate(tween.ease, tween.elapsed / tween.duration));
                    if (!done)
                        continue;
                    DOTween.tweens.Remove(tween);
                    if (tween.onComplete != null)
                        tween.onComplete();
                }
                catch (Exception e)
                {
                    DOTween.tweens.Remove(tween);
                    Debug.LogWarning("DOTween safe mode: " + e);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static Tweener SetOptions(this Tweener t, bool useShortest360Route = true)
        {
            t.beyond360 = !useShortest360Route;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return DOTween.Add(target, duration, t => target.alpha = start + (endValue - start) * t);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = target.color.a;
            return DOTween.Add(target, duration, t =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * t;
                target.color = c;
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float start = target.anchoredPosition.x;
            return DOTween.Add(target, duration, t => target.anchoredPosition = new Vector2(start + (endValue - start) * t, target.anchoredPosition.y));
        }
    }
}
