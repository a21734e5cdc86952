/*
 * Distance, travel time and stun length for a knockback.
 */
namespace peldador.Cydevex.Configurations
{
    public class KnockbackConfiguration
    {
        public float Distance { get; set; }
        public float TimeToTravel { get; set; }
        public float StunningTime { get; set; }
    }
}
