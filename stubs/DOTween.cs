// Stand-in for DOTween: with no renderer a tween jumps to its end value at once, and a sequence
// runs its steps in order at once.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
    }

    public class Sequence : Tween
    {
        public Sequence AppendInterval(float interval)
        {
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            callback();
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
            return new Sequence();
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
