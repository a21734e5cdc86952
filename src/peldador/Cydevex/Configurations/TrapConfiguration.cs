/*
 * Holds a trap's damage as a plain int property.
 */
namespace peldador.Cydevex.Configurations
{
    public class TrapConfiguration
    {
        public int Damage { get; set; }
    }
}
