/*
 * Holds a fishing rod's damage and the list of effect configurations attached to it, and looks up
 * an effect by its type.
 */
using peldador.Cydevex.Configurations.FishingRod;
using peldador.Utils;

namespace peldador.Cydevex.Configurations
{
    public class FishingRodConfiguration
    {
        public int Damage { get; set; }
        public BaseFishingRodEffectConfiguration[] Effects { get; set; }

        /// <summary>
        /// Returns null when no effects are set; otherwise returns the first entry of type T, cast
        /// to T.
        /// </summary>
        public T GetEffectConfiguration<T>() where T : BaseFishingRodEffectConfiguration
        {
            if (Effects == null) { return null; }

            return (T)(Effects.First(effect => (effect is T)));
        }
    }
}
