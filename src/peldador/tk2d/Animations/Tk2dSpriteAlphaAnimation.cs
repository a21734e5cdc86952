/*
 * Animates the alpha of a set of tk2d sprites. Activation stores the given objects as
 * tk2dBaseSprite; an object of another type becomes a null entry. Each Lerp blends two float
 * keyframe values and writes the result as alpha, keeping each sprite's RGB.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d.Animations
{
    public class Tk2dSpriteAlphaAnimation : AbstractCodeAnimation
    {
        private tk2dBaseSprite[] mSprites;

        public Tk2dSpriteAlphaAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop) : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {
            // Mathf.Lerp clamps the time to 0..1; for example, 0 to 1 at 0.25 gives alpha 0.25.
            float alpha = Mathf.Lerp((float)fromValue, (float)toValue, normalizedTime);
            // A NaN result skips the write, so the sprites keep their alpha.
            if (!float.IsNaN(alpha))
            {
                mSprites.ForEach(sprite => sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha));
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            mSprites = objs.Select(obj => obj as tk2dBaseSprite).ToArray();
        }
    }
}
