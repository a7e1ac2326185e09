// Stand-in for DOTween (DG.Tweening): tweens eased over time by a hidden runner on the player loop, with the shortcuts the app calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Every tween adds itself to one static list, which a hidden Runner behaviour steps each frame
    /// by Time.deltaTime. The first Add creates the Runner and keeps it across scene loads. After
    /// its delay, a tween reads its start value and sends an eased 0..1 position to a setter
    /// closure. It leaves the list once it completes, is killed, or its Unity target is destroyed.
    /// This stub has no pausing, loops, sequences or ids.
    /// </summary>
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only six eases exist here, a small subset of DOTween's Ease enum; the Back eases use
    /// DOTween's default overshoot of 1.70158.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, OutQuad, InBack, OutBack }

    public enum RotateMode { Fast }

    public class Tweener
    {
        readonly object target;
        readonly float duration;
        readonly Func<Action<float>> startup;
        Action<float> apply;
        float delay, elapsed;
        Ease ease = Ease.OutQuad;
        bool started;
        TweenCallback onStart, onUpdate, onComplete;
        internal bool active = true;

        // startup reads the start value when the tween starts (after its delay) and returns the setter of an eased 0..1 position.
        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            DOTween.Add(this);
        }

        internal object Target => target;

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener OnStart(TweenCallback action) { onStart = action; return this; }
        public Tweener OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal void Step(float deltaTime)
        {
            if (!active)
            {
                return;
            }
            if (target is UnityEngine.Object o && o == null)
            {
                active = false;
                return;
            }
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                apply = startup();
                onStart?.Invoke();
            }
            float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
            apply(Evaluate(t));
            onUpdate?.Invoke();
            if (t >= 1f)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return t * (2f - t);
            }
        }
    }

    // As in DOTween, Kill is an extension method that lets a null tween be (DOTween only logs it).
    public static class TweenExtensions
    {
        public static void Kill(this Tweener t, bool complete = false)
        {
            if (t == null)
            {
                return;
            }
            if (complete)
            {
                t.Step(float.PositiveInfinity);
            }
            t.active = false;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static Runner runner;

        sealed class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (Tweener t in tweens.ToArray())
                {
                    t.Step(Time.deltaTime);
                }
                tweens.RemoveAll(t => !t.active);
            }
        }

        internal static void Add(Tweener t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
                tweens.Clear();
            }
            tweens.Add(t);
        }

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            return new Tweener(target, duration, () =>
            {
                T from = getter();
                return e => setter(lerp(from, endValue, e));
            });
        }

        internal static float Lerp(float a, float b, float e) => a + (b - a) * e;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float e) => a + (b - a) * e;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;
        internal static Color Lerp(Color a, Color b, float e) => a + (b - a) * e;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(null, getter, setter, endValue, duration, Lerp);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => Make(null, getter, setter, endValue, duration, Lerp);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Make(null, getter, setter, endValue, duration, Lerp);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => Make(null, getter, setter, endValue, duration, Lerp);

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, () => e => setter(Lerp(startValue, endValue, e)));
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            // alsoCheckIfIsPlaying is ignored; this stub has no pausing, so every active tween is
            // playing and either value gives the same result.
            return tweens.Exists(t => t.active && t.Target == targetOrId);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, DOTween.Lerp);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Make(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, DOTween.Lerp);

        public static Tweener DOColor(this Light target, Color endValue, float duration) =>
            DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration, DOTween.Lerp);

        public static Tweener DOColor(this Camera target, Color endValue, float duration) =>
            DOTween.Make(target, () => target.backgroundColor, c => target.backgroundColor = c, endValue, duration, DOTween.Lerp);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, DOTween.Lerp);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, () => target.position, v => target.position = v, endValue, duration, DOTween.Lerp);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.Make(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, DOTween.Lerp);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, DOTween.Lerp);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.Make(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, DOTween.Lerp);

        /// <summary>
        /// mode is ignored, and RotateMode holds only Fast here, whereas DOTween also has
        /// FastBeyond360, WorldAxisAdd and LocalAxisAdd.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.eulerAngles, q => target.rotation = q, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.localEulerAngles, q => target.localRotation = q, endValue, duration);

        // Fast mode: each Euler angle turns the short way (at most 180 degrees) to its end value.
        static Tweener Rotate(Transform target, DOGetter<Vector3> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = getter();
                Vector3 change = new Vector3(Mathf.DeltaAngle(from.x, endValue.x), Mathf.DeltaAngle(from.y, endValue.y), Mathf.DeltaAngle(from.z, endValue.z));
                return e => setter(Quaternion.Euler(from + change * e));
            });
        }
    }
}
