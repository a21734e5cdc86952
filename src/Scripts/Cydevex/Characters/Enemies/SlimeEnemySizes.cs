/*
 * Small slime registered as a pool element for the given prefab path. Its hits go through
 * ReceiveDamage instead of splitting.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Cydevex.Characters.Enemies
{
    [PoolElementDescriptor("Prefabs/Enemies/SlimeSmall", 20)]
    public class SmallSlimeEnemy : SlimeEnemy
    {
        protected override SlimeSizes Size
        {
            get
            {
                return SlimeSizes.Small;
            }
        }
    }
}
