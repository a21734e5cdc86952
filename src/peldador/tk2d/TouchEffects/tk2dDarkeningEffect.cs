/*
 * A colour effect that darkens sprites and text by subtracting a fixed amount from each of red,
 * green and blue.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Utils.LayerSystem;

namespace peldador.tk2d.TouchEffects
{
    [RequireComponent(typeof(ITouchable))]
    public class tk2dDarkeningEffect : tk2dAbstractColorEffect
    {
        #region Constants
        /// <summary>
        /// About 0.39, so a channel at 1 becomes roughly 0.61.
        /// </summary>
        private const float DARKENING = 100f / 255f;
        #endregion

        protected override Color GetFinalSpriteColor(Color initialColor)
        {
            // The three-argument Color constructor sets alpha to 1 and does not clamp, so channels
            // below 0.39 go negative.
            return new Color(initialColor.r - DARKENING, initialColor.g - DARKENING, initialColor.b - DARKENING);
        }

        protected override Color GetFinalTextColor(Color initialColor)
        {
            return new Color(initialColor.r - DARKENING, initialColor.g - DARKENING, initialColor.b - DARKENING);
        }
    }
}
