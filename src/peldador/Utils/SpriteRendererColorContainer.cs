/*
 * Adapts a SpriteRenderer to IColorContainer. Code working through that interface reads and writes
 * the renderer's color directly; no color is stored here.
 */
using UnityEngine;

namespace peldador.Utils
{
    public class SpriteRendererColorContainer : IColorContainer
    {
        private SpriteRenderer mSpriteRenderer;

        public SpriteRendererColorContainer (SpriteRenderer spriteRenderer)
        {
            mSpriteRenderer = spriteRenderer;
        }

        #region IColorContainer implementation
        public Color Color
        {
            get
            {
                return mSpriteRenderer.color;
            }
            set
            {
                mSpriteRenderer.color = value;
            }
        }
        #endregion
    }
}
