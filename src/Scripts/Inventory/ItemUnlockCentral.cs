/*
 * Counts the non-Default skins in each category and how many of them are unlocked, unlocks skins
 * in SaveManager, and reports achievements as counts are reached. Initialize takes the totals and
 * the already unlocked skins from saved data, and it must run before any Unlock method because
 * those compare against its totals. Each Unlock method marks the skin unlocked and not yet
 * visualized, counts it overall and in its category, and reports the category achievement when the
 * category is complete.
 */
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Utils;
using System;
using UnityEngine;

namespace peldador.Cydevex.Inventory
{
	public static class ItemUnlockCentral
	{
		private static int sTotalNumberOfItemsToUnlock = 0; 
		private static int sNumberOfMainCharacterSkinsToUnlock = 0;
		private static int sNumberOfFishingRodSkinsToUnlock = 0;
		private static int sNumberOfHookSkinsToUnlock = 0;

		private static int sNumberOfUnlockedItems = 0; 
		private static int sNumberOfUnlockedMainCharacterSkins = 0;
		private static int sNumberOfUnlockedFishingRodSkins = 0;
		private static int sNumberOfUnlockedHookSkins = 0;

		public static void Initialize()
		{
			sTotalNumberOfItemsToUnlock = 0;

			// Default skins are left out of both the totals and the unlocked counts.
			MainCharacterSkins[] mainCharacterSkins = Enum.GetValues( typeof( MainCharacterSkins ) )
				.Cast<MainCharacterSkins>()
				.Where( skin => skin != MainCharacterSkins.Default )
				.ToArray();
			
			FishingRodSkins[] fishingRodSkins = Enum.GetValues( typeof( FishingRodSkins ) )
				.Cast<FishingRodSkins>()
				.Where( skin => skin != FishingRodSkins.Default )
				.ToArray();
			
			HookSkins[] hookSkins = Enum.GetValues( typeof( HookSkins ) )
				.Cast<HookSkins>()
				.Where( skin => skin != HookSkins.Default )
				.ToArray();

			sNumberOfMainCharacterSkinsToUnlock = mainCharacterSkins.Length;
			sNumberOfFishingRodSkinsToUnlock = fishingRodSkins.Length;
			sNumberOfHookSkinsToUnlock = hookSkins.Length;
			sTotalNumberOfItemsToUnlock = sNumberOfMainCharacterSkinsToUnlock + sNumberOfFishingRodSkinsToUnlock + sNumberOfHookSkinsToUnlock;
			
			sNumberOfUnlockedItems = 0; 
			
			foreach ( var mainCharacterSkin in mainCharacterSkins )
			{
				if ( SaveManager.IsMainCharacterSkinUnlocked( mainCharacterSkin ) )
				{
					sNumberOfUnlockedMainCharacterSkins++;
					sNumberOfUnlockedItems++;
				}
			}
			
			foreach ( var fishingRodSkin in fishingRodSkins )
			{
				if ( SaveManager.IsFishingRodSkinUnlocked( fishingRodSkin ) )
				{
					sNumberOfUnlockedFishingRodSkins++;
					sNumberOfUnlockedItems++;
				}
			}
			
			foreach ( var hookSkin in hookSkins )
			{
				if ( SaveManager.IsHookSkinUnlocked( hookSkin ) )
				{
					sNumberOfUnlockedHookSkins++;
					sNumberOfUnlockedItems++;
				}
			}
		}

		/// <summary>
		/// Returns true only when the skin was locked; a skin that is already unlocked changes
		/// nothing and returns false. Unlocking the last outfit skin reports Achievement11.
		/// </summary>
		public static bool UnlockMainCharacterSkin( MainCharacterSkins mainCharacterSkin )
		{
			if ( !SaveManager.IsMainCharacterSkinUnlocked( mainCharacterSkin ) )
			{
				SaveManager.SetIsMainCharacterSkinUnlocked( mainCharacterSkin, true );
				SaveManager.SetIsMainCharacterSkinVisualized( mainCharacterSkin, false );
				
				UnlockItem();
				sNumberOfUnlockedMainCharacterSkins++;
				
				if ( sNumberOfUnlockedMainCharacterSkins == sNumberOfMainCharacterSkinsToUnlock )
				{
					SocialNetwork.ReportAchievement( Achievements.Achievement11 );
				}
				
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Follows the same flow as UnlockMainCharacterSkin; completing the fishing rod skins
		/// reports Achievement09.
		/// </summary>
		public static bool UnlockFishingRodSkin( FishingRodSkins fishingRodSkin )
		{
			if ( !SaveManager.IsFishingRodSkinUnlocked( fishingRodSkin ) )
			{
				SaveManager.SetIsFishingRodSkinUnlocked( fishingRodSkin, true );
				SaveManager.SetIsFishingRodSkinVisualized( fishingRodSkin, false );
				
				UnlockItem();
				sNumberOfUnlockedFishingRodSkins++;
				
				if ( sNumberOfUnlockedFishingRodSkins == sNumberOfFishingRodSkinsToUnlock )
				{
					SocialNetwork.ReportAchievement( Achievements.Achievement09 );
				}
				
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Same flow again; completing the hook skins reports Achievement10.
		/// </summary>
		public static bool UnlockHookSkin( HookSkins hookSkin )
		{
			if ( !SaveManager.IsHookSkinUnlocked( hookSkin ) )
			{
				SaveManager.SetIsHookSkinUnlocked( hookSkin, true );
				SaveManager.SetIsHookSkinVisualized( hookSkin, false );

				UnlockItem();
				sNumberOfUnlockedHookSkins++;
				
				if ( sNumberOfUnlockedHookSkins == sNumberOfHookSkinsToUnlock )
				{
					SocialNetwork.ReportAchievement( Achievements.Achievement10 );
				}
				
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Runs for every new unlock: it reports Achievement07 each time, and Achievement08 on each
		/// unlock that reaches or passes half of all items.
		/// </summary>
		private static void UnlockItem()
		{
			SocialNetwork.ReportAchievement( Achievements.Achievement07 );
			
			sNumberOfUnlockedItems++;
			// The division is integer division, done before flooring: 7 items give 3, so the third
			// unlock meets the threshold.
			float minNumberOfItemsToHaveAUnlocked = Mathf.FloorToInt( sTotalNumberOfItemsToUnlock / 2 ); // Half of all items
			
			if ( sNumberOfUnlockedItems >= minNumberOfItemsToHaveAUnlocked )
			{
				SocialNetwork.ReportAchievement( Achievements.Achievement08 );
			}
		}
	}
}
