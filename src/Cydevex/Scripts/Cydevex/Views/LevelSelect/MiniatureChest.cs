/*
 * Shows a chest sprite that is open when a chosen skin is unlocked and closed otherwise. In Awake,
 * GetItemToUnlock returns the first of the three serialized skin fields that is not its enum
 * default, checking the character skin, then the fishing rod, then the hook. The type of that
 * value decides which SaveManager unlock query runs. If all three stay at default, no query runs
 * and the closed sprite is shown.
 */
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
	public class MiniatureChest : MonoBehaviour
	{
		[SerializeField] private Sprite _openedSprite;
		[SerializeField] private Sprite _closedSprite;
		[SerializeField, Header("Deixar em Default se não for o item a ser desbloqueado!")] private MainCharacterSkins _mainCharacterSkin;
		[Header("Deixar em Default se não for o item a ser desbloqueado!")][SerializeField] private FishingRodSkins _fishingRodSkin;
		[Header("Deixar em Default se não for o item a ser desbloqueado!")][SerializeField] private HookSkins _hookSkin;
		
		private void Awake()
		{
			// The selected skin comes back boxed, and the type tests below send it to the matching
			// save query. A null matches none of them and leaves isUnlocked false.
			object itemToUnlock = GetItemToUnlock();
			bool isUnlocked = false;
			if(itemToUnlock is MainCharacterSkins)
			{
				MainCharacterSkins mainCharacterSkin = (MainCharacterSkins)itemToUnlock;
				isUnlocked = SaveManager.IsMainCharacterSkinUnlocked(mainCharacterSkin);
			}
			else if(itemToUnlock is FishingRodSkins)
			{
				FishingRodSkins fishingRodSkin = (FishingRodSkins)itemToUnlock;
				isUnlocked = SaveManager.IsFishingRodSkinUnlocked(fishingRodSkin);
			}
			else if(itemToUnlock is HookSkins)
			{
				HookSkins hookSkin = (HookSkins)itemToUnlock;
				isUnlocked = SaveManager.IsHookSkinUnlocked(hookSkin);
			}
			// This needs a SpriteRenderer on the same GameObject.
			GetComponent<SpriteRenderer>().sprite = isUnlocked ? _openedSprite : _closedSprite;
		}
		
		private object GetItemToUnlock()
		{
			if(_mainCharacterSkin != default(MainCharacterSkins))
			{
				return _mainCharacterSkin;
			}
			if(_fishingRodSkin != default(FishingRodSkins))
			{
				return _fishingRodSkin;
			}
			if(_hookSkin != default(HookSkins))
			{
				return _hookSkin;
			}
			return null;
		}
	}
}
