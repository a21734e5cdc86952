/*
 * Animates the color of the sprite renderers given on activation: OnActivateAnimation caches them.
 * Lerp computes one color per step and applies it to all of them only when no channel is NaN.
 * Looping here is off unless requested.
 */
using UnityEngine;
using System.Linq;

namespace peldador.Utils.Animations
{
    public class SpriteColorAnimation : AbstractCodeAnimation
    {
        private SpriteRenderer[] mSpriteRenderers;

        public SpriteColorAnimation (float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop = false) : base (keyTimes, keyValues, initialValue, loop)
        {
        }

        /// <summary>
        /// A single NaN channel makes the whole color invalid, so the renderers keep their previous
        /// color for that step.
        /// </summary>
        bool IsColorValid (Color color)
        {
            if (float.IsNaN (color.r) || float.IsNaN (color.g) || float.IsNaN (color.b) || float.IsNaN (color.a))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        protected override void Lerp (System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {
            var targetColor = Color.Lerp ((Color)fromValue, (Color)toValue, normalizedTime);
            if (IsColorValid (targetColor))
            {
                mSpriteRenderers.ForEach (spriteRenderer => spriteRenderer.color = targetColor);
            }
        }

        protected override void OnActivateAnimation (object[] objs)
        {
            mSpriteRenderers = objs.Select (obj => obj as SpriteRenderer).ToArray ();
        }
    }
}
