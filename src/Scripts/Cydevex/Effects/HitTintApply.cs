/*
 * Tints every child SpriteRenderer, inactive ones included, by multiplying its colour with
 * _tintColor, and Restore puts the saved colours back. A non-null mOriginalColors marks the tint
 * as applied.
 */
using UnityEngine;

namespace peldador.Cydevex.Effects
{
    public class HitTintApply : MonoBehaviour
    {
        [SerializeField]
        private Color _tintColor = Color.red;

        private SpriteRenderer[] mRenderers;
        private Color[] mOriginalColors;

        public void Apply()
        {
            // A second Apply before Restore is ignored, so tints never compound, and renderers
            // added later are not tinted.
            if (mOriginalColors != null)
            {
                return;
            }
            mRenderers = GetComponentsInChildren<SpriteRenderer>(true);
            mOriginalColors = new Color[mRenderers.Length];
            for (int i = 0; i < mRenderers.Length; i++)
            {
                mOriginalColors[i] = mRenderers[i].color;
                // The product is component-wise: white (1, 1, 1, 1) times red gives (1, 0, 0, 1).
                mRenderers[i].color = mOriginalColors[i] * _tintColor;
            }
        }

        public void Restore()
        {
            if (mOriginalColors == null)
            {
                return;
            }
            for (int i = 0; i < mRenderers.Length; i++)
            {
                mRenderers[i].color = mOriginalColors[i];
            }
            mOriginalColors = null;
        }
    }
}
