/*
 * Divides the wanted world width by the lossy x scale. For example, width 4 at scale 2 sets
 * dimensions.x to 2; y is kept.
 */
using UnityEngine;

namespace peldador.tk2d
{
    public static class Tk2dSlicedSpriteExtensions
    {
        public static void SetWorldDimensionWidth(this tk2dSlicedSprite sprite, float width)
        {
            sprite.dimensions = new Vector2(width / sprite.transform.lossyScale.x, sprite.dimensions.y);
        }
    }
}
