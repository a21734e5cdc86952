/*
 * Medium slime: all slime behaviour is inherited; it only reports Medium size, and the attribute
 * names its prefab for pooling.
 */
using peldador.Utils;

namespace peldador.Cydevex.Characters.Enemies
{
    [PoolElementDescriptorAttribute("Prefabs/Enemies/SlimeMedium", 4)]
    public class MediumSlimeEnemy : SlimeEnemy
    {
        #region Runtime Properties
        protected override SlimeSizes Size
        {
            get { return SlimeSizes.Medium; }
        }
        #endregion
    }
}
