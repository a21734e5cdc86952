/*
 * Animates the intensity of the lights given on activation: OnActivateAnimation caches them, and
 * each Lerp writes one interpolated value to all of them.
 */
using UnityEngine;
using System.Linq;

namespace peldador.Utils.Animations
{
    public class LightIntensityAnimation : AbstractCodeAnimation
    {
        private Light[] mLights;

        public LightIntensityAnimation (float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop) : base (keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp (System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {
            // Mathf.Lerp clamps t, so going from 0 to 2 at 0.25 gives 0.5, and any t past 1 gives
            // 2.
            mLights.ForEach (light => light.intensity = Mathf.Lerp ((float)fromValue, (float)toValue, normalizedTime));
        }

        protected override void OnActivateAnimation (object[] objs)
        {
            mLights = objs.Select (obj => obj as Light).ToArray ();
        }
    }
}
