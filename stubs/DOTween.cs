// Stand-in for DOTween (DG.Tweening), which no registry serves: a small working replacement with the
// shortcuts that the game calls. Tweens really move their values over the frames that Engine runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        Linear
    }

    /// <summary>
    /// Waits its delay, reads its start value, moves to the end value over its duration by its ease
    /// (a rotation the shorter way round), lands exactly on the end value and calls OnComplete once.
    /// </summary>
    public class Tween
    {
        internal readonly object target;
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 end;
        private readonly float duration;
        private readonly bool rotation;
        private float delay;
        private double elapsed;
        private Ease ease = Ease.OutQuad;
        private TweenCallback onComplete;
        private Vector3? start;
        private Vector3 change;

        internal Tween(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool rotation)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.rotation = rotation;
            TweenRunner.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Returns true once the tween has landed.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return false;
            }
            if (start == null)
            {
                start = getter();
                change = end - start.Value;
                if (rotation)
                {
                    change = new Vector3(Shorter(change.x), Shorter(change.y), Shorter(change.z));
                }
            }
            float progress = (float)((elapsed - delay) / duration);
            if (progress >= 0.9999f)
            {
                setter(end);
                onComplete?.Invoke();
                return true;
            }
            setter(start.Value + change * (ease == Ease.Linear ? progress : progress * (2 - progress)));
            return false;
        }

        private static float Shorter(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }
    }

    /// <summary>
    /// Advances every tween each frame; made on the first tween, and again after Engine.Reset.
    /// </summary>
    public class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                runner = new GameObject("DOTween").AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        internal static int Kill(object target)
        {
            return runner == null ? 0 : runner.tweens.RemoveAll(tween => tween.target == target);
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Stops the target's tweens where they are, without their OnComplete; returns how many.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return TweenRunner.Kill(target);
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, false);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tween(target, () => new Vector3(0, target.localPosition.y, 0), v => target.localPosition = new Vector3(target.localPosition.x, v.y, target.localPosition.z), new Vector3(0, endValue, 0), duration, false);
        }

        public static Tween DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tween(target, () => new Vector3(0, target.localScale.y, 0), v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z), new Vector3(0, endValue, 0), duration, false);
        }

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, true);
        }

        /// <summary>
        /// Rotates to world euler angles.
        /// </summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, () => target.rotation.eulerAngles, v => target.rotation = new Quaternion { eulerAngles = v }, endValue, duration, true);
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tween(target, () => new Vector3(target.alpha, 0, 0), v => target.alpha = v.x, new Vector3(endValue, 0, 0), duration, false);
        }
    }
}
