/*
 * Big slime variant whose only difference is reporting its size as Big. It is pooled from the
 * SlimeBig prefab path.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Cydevex.Characters.Enemies
{
    [PoolElementDescriptor ("Prefabs/Enemies/SlimeBig", 2)]
    public class BigSlimeEnemy : SlimeEnemy
    {
        #region Properties

        protected override SlimeSizes Size
        {
            get { return SlimeSizes.Big; }
        }

		#endregion
    }
}
