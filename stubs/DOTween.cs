// Replacement for DOTween (DG.Tweening), which no package registry serves: a transform's move and
// scale tweens run over the frames of their duration, then call their onComplete. Like DOTween,
// it ticks from a hidden "[DOTween]" object in the engine's frame loop. Linear easing.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        internal Transform target;
        internal bool isScale;
        internal Vector3 from;
        internal Vector3 to;
        internal float duration;
        internal float elapsed;

        internal void Apply(float t)
        {
            Vector3 value = from + (to - from) * t;
            if (isScale)
                target.localScale = value;
            else
                target.position = value;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // The start value is read here, when the tween is made. DOTween itself reads it when
            // the tween starts up, which is normally at its first update.
            return DOTweenComponent.Add(new Tweener { target = target, from = target.position, to = endValue, duration = duration });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTweenComponent.Add(new Tweener { target = target, isScale = true, from = target.localScale, to = endValue, duration = duration });
        }

        /// <summary>Stops the target's tweens; with complete, they jump to their end and call back.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTweenComponent.Kill(target, complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent _instance;
        private readonly List<Tween> m_Tweens = new List<Tween>();

        internal static Tweener Add(Tweener tween)
        {
            if (!_instance)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DOTweenComponent>();
            }
            _instance.m_Tweens.Add(tween);
            return tween;
        }

        internal static int Kill(Component target, bool complete)
        {
            if (!_instance)
                return 0;
            // Tweens are matched by the component's transform, so DOKill on any component of the
            // object stops that object's move and scale tweens. DOTween matches the component
            // itself as the target.
            List<Tween> killed = _instance.m_Tweens.FindAll(t => t.target == target.transform);
            foreach (Tween t in killed)
            {
                _instance.m_Tweens.Remove(t);
                if (complete)
                {
                    t.Apply(1);
                    t.onComplete?.Invoke();
                }
            }
            return killed.Count;
        }

        private void Update()
        {
            foreach (Tween t in m_Tweens.ToArray())
            {
                if (!m_Tweens.Contains(t))
                    continue;
                if (!t.target)
                {
                    m_Tweens.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                float progress = t.duration <= 0 ? 1 : System.Math.Min(1f, t.elapsed / t.duration);
                t.Apply(progress);
                if (progress >= 1)
                {
                    m_Tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }
}
