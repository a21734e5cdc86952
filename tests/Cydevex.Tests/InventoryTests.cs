using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.Inventory.Skins.Hook;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Persistence;
using UnityEngine;
using Xunit;

namespace Cydevex.Tests {
	public class InventoryTests : EngineTest {
		public InventoryTests() {
			SocialNetwork.Initialize();
		}

		[Fact]
		public void UnlockingMarksTheSkinUnseenAndReportsAchievementsAtTheirThresholds() {
			ItemUnlockCentral.Initialize();

			Assert.True(ItemUnlockCentral.UnlockHookSkin(HookSkins.Area));
			Assert.True(SaveManager.IsHookSkinUnlocked(HookSkins.Area));
			Assert.False(SaveManager.IsHookSkinVisualized(HookSkins.Area));
			Assert.False(ItemUnlockCentral.UnlockHookSkin(HookSkins.Area));
			Assert.Single(Social.Reported);

			ItemUnlockCentral.UnlockHookSkin(HookSkins.Range);
			ItemUnlockCentral.UnlockHookSkin(HookSkins.Speed);
			Assert.Equal(4, Social.Reported.Count); // one each, and the whole hook category on the third
			ItemUnlockCentral.UnlockMainCharacterSkin(MainCharacterSkins.Armor);
			Assert.Equal(6, Social.Reported.Count); // and half of all items on the fourth
		}

		[Fact]
		public void EquippingAppliesStatsReskinsAndSurvivesAFreshLoad() {
			InventoryManager.Load(SavedInventory.Instance);
			var hook = new GameObject("Hook");
			hook.SetActive(false);
			var sprite = hook.AddComponent<SpriteRenderer>();
			typeof(HookSkinReceiver).GetField("_hookSprite", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hook.AddComponent<HookSkinReceiver>(), sprite);
			hook.SetActive(true);
			Assert.Equal("HookDefaultMainSprite", sprite.sprite.name);

			InventoryManager.Datasource.SelectedHookSkin = HookSkins.Range;
			InventoryManager.SaveChanges();
			Assert.Equal(1.25f, StatChanger.Instance.HookDistanceMultiplier);
			Assert.Equal("HookRangeMainSprite", sprite.sprite.name);

			PersistenceBridge.PersistenceManager.Save();
			PlayerPrefs.Reload();
			StatChanger.Reset();
			InventoryManager.Load(SavedInventory.Instance);
			Assert.Equal(HookSkins.Range, SaveManager.GetSelectedHookSkin());
			Assert.Equal(1.25f, StatChanger.Instance.HookDistanceMultiplier);
		}

		[Fact]
		public void CampaignKillsReportOnceEveryEnemyOfTheCampaignReachedItsCount() {
			EnemiesKillsAccounter.Initialize();
			for (int i = 0; i < 15; i++) { EnemiesKillsAccounter.Account(1, 0); EnemiesKillsAccounter.Account(1, 1); }
			for (int i = 0; i < 14; i++) EnemiesKillsAccounter.Account(1, 2);
			Assert.Empty(Social.Reported);

			EnemiesKillsAccounter.Initialize();
			EnemiesKillsAccounter.Account(1, 2);
			EnemiesKillsAccounter.Account(1, 2);
			Assert.Single(Social.Reported);
		}

		[Fact]
		public void FifteenDifferentLevelsFinishedUnharmedReportOnce() {
			UnharmedLevelFinishAccounter.Initialize();
			for (int level = 1; level <= 14; level++) UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(1 + level / 6, level));
			UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(1, 1));
			Assert.Empty(Social.Reported);

			UnharmedLevelFinishAccounter.Initialize();
			UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(3, 15));
			UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(3, 16));
			Assert.Single(Social.Reported);
		}
	}
}
