// Stand-in for DOTween (DG.Tweening): CanvasGroup.DOFade, stepped linearly by the engine's clock each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();

        readonly CanvasGroup target;
        readonly float from;
        readonly float to;
        readonly float duration;
        readonly double startTime;
        TweenCallback onComplete;

        static Tweener()
        {
            PlayerLoop.stepTweens += StepAll;
        }

        internal Tweener(CanvasGroup target, float endValue, float duration)
        {
            this.target = target;
            from = target.alpha;
            to = endValue;
            this.duration = duration;
            startTime = PlayerLoop.clock;
            running.Add(this);
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        static void StepAll()
        {
            foreach (Tweener tween in running.ToArray())
            {
                if (!tween.target)
                {
                    running.Remove(tween);
                    continue;
                }
                double elapsed = PlayerLoop.clock - tween.startTime;
                if (elapsed + PlayerLoop.Epsilon >= tween.duration)
                {
                    running.Remove(tween);
                    tween.target.alpha = tween.to;
                    if (tween.onComplete != null) PlayerLoop.Guard(() => tween.onComplete());
                }
                else
                {
                    // Alpha moves linearly here, unlike DOTween, whose default ease is OutQuad.
                    tween.target.alpha = tween.from + (tween.to - tween.from) * (float)(elapsed / tween.duration);
                }
            }
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, endValue, duration);
        }
    }
}
