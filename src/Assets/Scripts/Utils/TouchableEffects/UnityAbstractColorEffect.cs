/*
 * Feeds the color effect every active SpriteRenderer on this object or its descendants and no text
 * containers, leaving the color mapping to subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

namespace peldador.Utils.LayerSystem
{
    public abstract class UnityAbstractColorEffect : AbstractColorEffect
    {
        protected override IColorContainer[] GetSpriteContainers()
        {
            var list = new List<IColorContainer>();
            foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
            {
                list.Add(new SpriteRendererColorContainer(spriteRenderer));
            }

            return list.ToArray();
        }

        protected override IColorContainer[] GetTextContainers()
        {
            // An empty array makes the base class's text loops do nothing.
            return new IColorContainer[] { };
        }
    }
}
