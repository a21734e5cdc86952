/*
 * An enum type declared without any named members at all.
 */
namespace peldador.Cydevex.Particles
{
	public enum ImprovedTrailAlias
	{
	}
}
