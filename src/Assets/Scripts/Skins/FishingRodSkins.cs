/*
 * Default is zero, and the other three options follow as 1, 2 and 3.
 */
namespace peldador.Cydevex
{
	public enum FishingRodSkins
	{
		Default = 0,
		Stunner,
		Poisoner,
		BetterShockwave
	}
}
