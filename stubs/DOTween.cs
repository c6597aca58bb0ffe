/*
 * Stand-in for DOTween (a Unity tweening plug-in not served here): the two transform tweens the
 * game calls, which set the end value at once since there is no renderer to animate for.
 */
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOScale(this Transform target, Vector3 endValue, float duration)
        {
            target.localScale = endValue;
        }

        public static void DORotate(this Transform target, Vector3 endValue, float duration)
        {
            target.localEulerAngles = endValue;
        }
    }
}
