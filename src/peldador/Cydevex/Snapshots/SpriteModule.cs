/*
 * Remembers a renderer's sprite at construction and puts that same sprite back on each Recover,
 * leaving colour, flip and the renderer's other settings untouched.
 */
using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    public class SpriteModule : ISnapshotModule
    {
        private SpriteRenderer mSpriteRenderer;
        private Sprite mOriginalSprite;
        
        public SpriteModule(SpriteRenderer spriteRenderer)
        {
            mSpriteRenderer = spriteRenderer;
            mOriginalSprite = spriteRenderer.sprite;
        }

        public void Recover()
        {
            mSpriteRenderer.sprite = mOriginalSprite;
        }
    }
}
