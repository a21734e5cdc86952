/*
 * Animates the color of the lights given on activation: OnActivateAnimation caches them, and each
 * Lerp sets one interpolated color on all of them.
 */
using UnityEngine;
using System.Linq;

namespace peldador.Utils.Animations
{
    public class LightColorAnimation : AbstractCodeAnimation
    {
        private Light[] mLights;

        public LightColorAnimation (float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop) : base (keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp (System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {
            // Color.Lerp clamps the time to 0..1.
            mLights.ForEach (light => light.color = Color.Lerp ((Color)fromValue, (Color)toValue, normalizedTime));
        }

        protected override void OnActivateAnimation (object[] objs)
        {
            mLights = objs.Select (obj => obj as Light).ToArray ();
        }
    }
}
