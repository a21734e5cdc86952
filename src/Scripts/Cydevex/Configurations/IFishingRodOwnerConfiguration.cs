/*
 * Exposes a read-only fishing rod configuration and a settable hook configuration.
 */
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
	public interface IFishingRodOwnerConfiguration
	{
		FishingRodConfiguration FishingRodConfiguration { get; }
		HookConfiguration HookConfiguration { get;set;}
	}
}
