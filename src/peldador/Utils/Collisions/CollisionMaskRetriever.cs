/*
 * Builds and caches, per layer, a bitmask of the layers it collides with according to Unity's
 * layer collision settings. A layer's mask is computed on its first request and reused afterwards,
 * so later changes to the ignore settings are not reflected for that layer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace peldador.Utils.Collisions
{
    public static class CollisionMaskRetriever
    {
        private const int NUMBER_OF_LAYERS = 32;
        private static Dictionary<int, int> sCollidingMasks = new Dictionary<int, int> ();

        public static int GetCollidingMask (int layer)
        {
            if (!sCollidingMasks.ContainsKey (layer))
            {
                bool firstOccurrence = true;
                int initialMask = 0;
                for (int i = 0; i < NUMBER_OF_LAYERS; ++i)
                {
                    bool layerCollidesWithOther = !Physics.GetIgnoreLayerCollision (layer, i);
                    if (layerCollidesWithOther)
                    {
                        // Bit i marks layer i: collisions with layers 0 and 3 give 1 | 8 = 9.
                        int mask = 1 << i;
                        if (firstOccurrence)
                        {
                            firstOccurrence = false;
                            initialMask = mask; 
                        }
                        else
                        {
                            initialMask = initialMask | mask; 
                        }
                    }
                }
                sCollidingMasks [layer] = initialMask;
            }
            return sCollidingMasks [layer];

        }
    }
}
