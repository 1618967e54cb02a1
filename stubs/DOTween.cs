// Stand-in for DOTween: with no renderer a tween jumps to its end value at once. A sequence runs
// its steps in order on the next frame, from the Update of a [DOTween] object as DOTween's own
// does, so every handler of a click runs first; an interval takes no time, and a sequence built
// by a step runs in the same frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
    }

    public class Sequence : Tween
    {
        internal readonly List<Action> steps = new List<Action>();

        public Sequence AppendInterval(float interval)
        {
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            steps.Add(callback);
            return this;
        }

        public Sequence Append(Tween tween)
        {
            return this;
        }

        public Sequence Join(Tween tween)
        {
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            DOTweenComponent.Pending.Add(sequence);
            return sequence;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        List<Sequence> pending = new List<Sequence>();

        internal static List<Sequence> Pending
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                }
                return instance.pending;
            }
        }

        void Update()
        {
            while (pending.Count > 0)
            {
                List<Sequence> due = pending;
                pending = new List<Sequence>();
                due.ForEach(sequence => sequence.steps.ForEach(step => step()));
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOComplete(this Transform target, bool withCallbacks = false)
        {
            return 0;
        }

        // A punch and a shake end where they began.
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new Tween();
        }

        public static Tween DOShakePosition(this Transform target, float duration, Vector3 strength)
        {
            return new Tween();
        }

        public static Tween DOToScale(this tk2dBaseSprite target, Vector3 endValue, float duration)
        {
            target.scale = endValue;
            return new Tween();
        }
    }
}
