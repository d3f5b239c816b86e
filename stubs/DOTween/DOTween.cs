// Stand-in for DOTween's punch-scale tween, advanced by the engine stand-in's player loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Over duration the scale swings about its start along punch, vibrato times, dying away,
        /// and ends at its start. Elasticity 0 keeps the swings on the punch side.</summary>
        public static void DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            var start = target.localScale;
            var elapsed = 0f;
            Engine.tweens.Add(() =>
            {
                elapsed += Time.deltaTime;
                var t = Mathf.Clamp01(elapsed / duration);
                var swing = MathF.Sin(t * vibrato * MathF.PI) * (1 - t);
                target.localScale = start + punch * (swing < 0 ? swing * elasticity : swing);
                return t < 1;
            });
        }
    }
}
