/*
 * A colour effect that replaces sprite and text colours with two fixed inspector colours.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Utils.LayerSystem;

namespace peldador.tk2d.TouchEffects
{
    [RequireComponent(typeof(ITouchable))]
    public class tk2dCustomColorEffect : tk2dAbstractColorEffect
    {
        #region Editable properties

        public Color TextColor;
        public Color SpriteColor;

        #endregion

        /// <summary>
        /// The initial colour is ignored, so every sprite gets the same SpriteColor.
        /// </summary>
        protected override Color GetFinalSpriteColor(Color initialColor)
        {
            return this.SpriteColor;
        }

        protected override Color GetFinalTextColor(Color initialColor)
        {
            return this.TextColor;
        }
    }
}
