/*
 * Adapts a tk2d sprite to IColorContainer; color reads and writes go straight to the sprite.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d
{
    public class SpriteColorContainer : IColorContainer
    {
        private tk2dBaseSprite mSprite;

        public SpriteColorContainer(tk2dBaseSprite sprite)
        {
            this.mSprite = sprite;
        }

        public Color Color
        {
            get { return mSprite.color; }
            set { mSprite.color = value; }
        }
    }
}
