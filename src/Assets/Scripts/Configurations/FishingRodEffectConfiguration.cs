/*
 * Effect configuration types that can be attached to a fishing rod. The shared abstract base
 * allows lookup by type, and each subclass holds one value: a duration for poison and stun, and a
 * slash distance for shockwave.
 */
namespace peldador.Cydevex.Configurations.FishingRod
{
    public abstract class BaseFishingRodEffectConfiguration
    {
    }

    public class PoisonEffectConfiguration : BaseFishingRodEffectConfiguration
    {
        public float Duration { get; set; }
    }

    public class StunEffectConfiguration : BaseFishingRodEffectConfiguration
    {
        public float Duration { get; set; }
    }

    public class ShockwaveEffectConfiguration : BaseFishingRodEffectConfiguration
    {
        public float SlashDistance { get; set; }
    }
}
