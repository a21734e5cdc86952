/*
 * Base for per-character settings; it holds only the knockback values.
 */
namespace peldador.Cydevex.Configurations
{
    public class CharacterConfiguration
    {
        public KnockbackConfiguration KnockbackConfiguration { get; set; }
    }
}
