/*
 * Exposes read-write selections for the character, hook and fishing rod skins.
 */
using UnityEngine;

namespace peldador.Cydevex.Inventory
{
	public interface IInventoryDatasource
	{
		MainCharacterSkins SelectedMainCharacterSkin{get;set;}
		HookSkins SelectedHookSkin{get;set;}
		FishingRodSkins SelectedFishingRodSkin{get;set;}
	}
}
