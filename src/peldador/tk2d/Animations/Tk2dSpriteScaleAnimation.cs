/*
 * Animates the scale of a set of tk2d sprites. Activation stores the given objects as
 * tk2dBaseSprite. Each Lerp blends two Vector3 keyframe values and writes the result to every
 * sprite.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d.Animations
{
    public class Tk2dSpriteScaleAnimation : AbstractCodeAnimation
    {
        private tk2dBaseSprite[] mSprites;

        public Tk2dSpriteScaleAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop) : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {
            // For example, (1,1,1) to (2,2,2) at 0.5 gives (1.5,1.5,1.5). Only x is checked for
            // NaN before writing.
            Vector3 scale = Vector3.Lerp((Vector3)fromValue, (Vector3)toValue, normalizedTime);
            if (!float.IsNaN(scale.x))
            {
                mSprites.ForEach(sprite => sprite.scale = scale);
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            mSprites = objs.Select(obj => obj as tk2dBaseSprite).ToArray();
        }
    }
}
