/*
 * Recolors texts and sprites while the object is touched and restores them when the touch ends.
 * Subclasses supply the containers and the color mapping. Containers are gathered once in Start,
 * but the original colors are captured again at each touch start, so the colors restored are those
 * present when that touch began.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    [RequireComponent(typeof(ITouchable))]
    public abstract class AbstractColorEffect : ITouchableEffects
    {
        private const float DARKENING = 100f / 255f;

        private Color[] INITIAL_COLOR_TEXTS;
        private Color[] INITIAL_COLOR_SPRITES;

        private Color[] FINAL_COLOR_TEXTS;
        private Color[] FINAL_COLOR_SPRITES;

        private IColorContainer[] mSpriteContainers;
        private IColorContainer[] mTextContainers;

        protected abstract Color GetFinalTextColor(Color initialColor);
        protected abstract Color GetFinalSpriteColor(Color initialColor);

        protected abstract IColorContainer[] GetSpriteContainers();
        protected abstract IColorContainer[] GetTextContainers();
        
        /// <summary>
        /// Containers are fetched only once here; later changes to the hierarchy are not picked up.
        /// </summary>
        private void Start()
        {
            mSpriteContainers = GetSpriteContainers();
            mTextContainers = GetTextContainers();
        }

        /// <summary>
        /// Each assignment stores the current color as the initial one and passes it to the
        /// subclass to get the touched color. This keeps both arrays index-aligned with the
        /// containers.
        /// </summary>
        private void CreateColorVectors()
        {
            INITIAL_COLOR_TEXTS = new Color[mTextContainers.Length];
            FINAL_COLOR_TEXTS = new Color[mTextContainers.Length];
            for (int i = 0; i < mTextContainers.Length; i++)
            {
                FINAL_COLOR_TEXTS[i] = GetFinalTextColor(INITIAL_COLOR_TEXTS[i] = mTextContainers[i].Color);
            }

            INITIAL_COLOR_SPRITES = new Color[mSpriteContainers.Length];
            FINAL_COLOR_SPRITES = new Color[mSpriteContainers.Length];
            for (int i = 0; i < mSpriteContainers.Length; i++)
            {
                FINAL_COLOR_SPRITES[i] = GetFinalSpriteColor(INITIAL_COLOR_SPRITES[i] = mSpriteContainers[i].Color);
            }
        }

        public override void OnTouchBegan()
        {
            CreateColorVectors();

            for (int i = 0; i < mTextContainers.Length; i++)
            {
                mTextContainers[i].Color = FINAL_COLOR_TEXTS[i];
            }

            for (int i = 0; i < mSpriteContainers.Length; i++)
            {                
                mSpriteContainers[i].Color = FINAL_COLOR_SPRITES[i];
            }
        }

        /// <summary>
        /// Relies on OnTouchBegan having filled the initial arrays, and restores colors by index
        /// into the same containers.
        /// </summary>
        public override void OnTouchEnded()
        {
            for (int i = 0; i < mTextContainers.Length; i++)
            {
                mTextContainers[i].Color = INITIAL_COLOR_TEXTS[i];
            }

            for (int i = 0; i < mSpriteContainers.Length; i++)
            {
                mSpriteContainers[i].Color = INITIAL_COLOR_SPRITES[i];
            }
        }
    }
}
