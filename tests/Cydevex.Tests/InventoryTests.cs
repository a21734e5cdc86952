using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.Inventory.Skins.Hook;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Persistence;
using peldador.Cydevex.Views;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Utils.LayerSystem;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cydevex.Tests {
	/// <summary>
	/// Every test here reads Social.Reported, so the social layer is set up before each one.
	/// </summary>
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
			// A second unlock of the same skin returns false and adds no report, which
			// Assert.Single below checks.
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
			// The object stays inactive until the private sprite field is set, so the receiver's
			// activation code already finds its renderer and shows the default sprite.
			hook.SetActive(false);
			var sprite = hook.AddComponent<SpriteRenderer>();
			typeof(HookSkinReceiver).GetField("_hookSprite", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hook.AddComponent<HookSkinReceiver>(), sprite);
			hook.SetActive(true);
			Assert.Equal("HookDefaultMainSprite", sprite.sprite.name);

			InventoryManager.Datasource.SelectedHookSkin = HookSkins.Range;
			// The selection takes effect through SaveChanges; the multiplier and sprite are read
			// after it.
			InventoryManager.SaveChanges();
			Assert.Equal(1.25f, StatChanger.Instance.HookDistanceMultiplier);
			Assert.Equal("HookRangeMainSprite", sprite.sprite.name);

			// Save, then reload the stored prefs and reset the stats, so the 1.25 below can only
			// come from the reloaded selection.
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
			// Enemies 0 and 1 reach 15 kills each and enemy 2 stops at 14, one short, so nothing
			// is reported yet.
			for (int i = 0; i < 15; i++) { EnemiesKillsAccounter.Account(1, 0); EnemiesKillsAccounter.Account(1, 1); }
			for (int i = 0; i < 14; i++) EnemiesKillsAccounter.Account(1, 2);
			Assert.Empty(Social.Reported);

			// Initialize again keeps the counts: one of the next two kills of enemy 2 completes
			// the campaign, and the other adds no second report.
			EnemiesKillsAccounter.Initialize();
			EnemiesKillsAccounter.Account(1, 2);
			EnemiesKillsAccounter.Account(1, 2);
			Assert.Single(Social.Reported);
		}

		[Fact]
		public void FifteenDifferentLevelsFinishedUnharmedReportOnce() {
			UnharmedLevelFinishAccounter.Initialize();
			// The campaign is 1 + level / 6, so levels 1 to 5 go to campaign 1, 6 to 11 to
			// campaign 2 and 12 to 14 to campaign 3: fourteen different levels.
			for (int level = 1; level <= 14; level++) UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(1 + level / 6, level));
			// Level 1 of campaign 1 again is a duplicate and does not count as a fifteenth.
			UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(1, 1));
			Assert.Empty(Social.Reported);

			// Registrations survive Initialize: (3, 15) is the fifteenth, and (3, 16) adds no
			// second report.
			UnharmedLevelFinishAccounter.Initialize();
			UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(3, 15));
			UnharmedLevelFinishAccounter.TryRegisterLevel(new LevelIdentification(3, 16));
			Assert.Single(Social.Reported);
		}

		// The game started as the player starts it.
		static void Boot() {
			new GameObject("StartScene").AddComponent<StartScript>();
		}

		// The items screen opened as the level select opens it, for level 1_3.
		static ItemsCategoriesView OpenItemsScreen() {
			var view = ViewLoader.Instance.LoadView(ViewsNames.ItemsCategoriesView).GetComponent<ItemsCategoriesView>();
			// The off-on cycle makes Unity run the view's OnDisable and OnEnable once more before
			// it is placed on top.
			view.gameObject.SetActive(false);
			view.gameObject.SetActive(true);
			LayerManager.Instance.AddLayerOnTop(view.gameObject, true, new LevelIdentification(1, 3));
			EngineLoop.Step();
			return view;
		}

		static void Tap(float x, float y) {
			// Offsets are from the center of a 1920 by 1080 screen.
			Input.mousePosition = new Vector3(960 + x, 540 + y, 0);
			// Press and release land in separate frames, as a real tap would.
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			Input.SetMouseButton(0, false);
			EngineLoop.Step();
		}

		static void Press(int action) {
			ReInput.players.GetPlayer(0).SetButton(action, true);
			EngineLoop.Step();
			ReInput.players.GetPlayer(0).SetButton(action, false);
			EngineLoop.Step();
		}

		static GameObject Child(Component view, string path) {
			return view.transform.Find(path).gameObject;
		}

		[Fact]
		public void ItemsScreenShowsLockedAndNewCardsEquipsTheTappedOneAndLoadsTheLevelOnOk() {
			Boot();
			ItemUnlockCentral.UnlockMainCharacterSkin(MainCharacterSkins.Disguise);
			ItemsCategoriesView categories = OpenItemsScreen();
			Assert.True(Child(categories, "MainCharacterSkinButton/NewAdviseIcon").activeSelf);
			Tap(-500, 0);
			ItemsView items = Object.FindObjectOfType<ItemsView>();
			Assert.Equal("Fisher's clothes", Child(items, "Item1/Title").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("ItemLocked", Child(items, "Item2/Icon").GetComponent<tk2dSprite>().spriteName);
			Assert.False(Child(items, "Item2/Title").activeSelf);
			Assert.True(Child(items, "Item3/NewAdviseIcon").activeSelf);

			Tap(-180, -250);
			Assert.Equal(MainCharacterSkins.Default, InventoryManager.Datasource.SelectedMainCharacterSkin);
			// The card at 180 equips Disguise and clears its new mark; the tap at -180 left the
			// default selected.
			Tap(180, -250);
			Assert.Equal(MainCharacterSkins.Disguise, InventoryManager.Datasource.SelectedMainCharacterSkin);
			Assert.False(Child(items, "Item3/NewAdviseIcon").activeSelf);
			Assert.True(SaveManager.IsMainCharacterSkinVisualized(MainCharacterSkins.Disguise));
			Assert.Equal("ModelDisguiseBody", Child(items, "Model/Body").GetComponent<SpriteRenderer>().sprite.name);

			Tap(800, 450);
			Assert.Equal("Disguise", Child(categories, "MainCharacterSkinButton/Title").GetComponent<tk2dTextMesh>().text);
			Assert.False(Child(categories, "MainCharacterSkinButton/NewAdviseIcon").activeSelf);
			// COMMIT on the categories screen reopens the items view; only OK, tapped after going
			// back, loads the level.
			Press(RewiredConsts.Action.COMMIT);
			Assert.True(Object.FindObjectOfType<ItemsView>().gameObject.activeInHierarchy);
			Tap(800, 450);
			Tap(800, -450);
			Assert.Equal(MainCharacterSkins.Disguise, SaveManager.GetSelectedMainCharacterSkin());
			// The level named by the datapack loads within 600 frames.
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "1_3", 600));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void WithAGamepadTheFlyingSelectorSkipsLockedCardsAndXPlays() {
			Boot();
			ReInput.Connect(new Joystick("Gamepad"));
			ItemUnlockCentral.UnlockHookSkin(HookSkins.Range);
			OpenItemsScreen();
			Press(RewiredConsts.Action.RIGHT);
			Press(RewiredConsts.Action.RIGHT);
			Press(RewiredConsts.Action.COMMIT);
			// Area is still locked, so one RIGHT from the default card goes to Range, the third
			// card, and equips it.
			Press(RewiredConsts.Action.RIGHT);
			Assert.Equal(HookSkins.Range, InventoryManager.Datasource.SelectedHookSkin);
			EngineLoop.RunSeconds(1f);
			// After a second of motion one flying selector rests over the Range card, 180 to the
			// right of the view.
			float cardX = Object.FindObjectOfType<ItemsView>().transform.position.x + 180;
			Assert.Contains(Object.FindObjectsOfType<FlyingSelector>(), selector => Mathf.Approximately(Mathf.Round(selector.Position.x), cardX));

			Press(RewiredConsts.Action.BACK);
			Press(RewiredConsts.Action.X_TO_PLAY);
			Assert.Equal(HookSkins.Range, SaveManager.GetSelectedHookSkin());
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "1_3", 600));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void UnlockedItemPopupEquipsAndMarksTheItemSeenOrSkipsIt() {
			Boot();
			ItemUnlockedView Popup(object item) {
				var view = ViewLoader.Instance.LoadView(ViewsNames.ItemUnlockedView).GetComponent<ItemUnlockedView>();
				LayerManager.Instance.AddLayerOnTop(view.gameObject, true, new ItemUnlockedDatapack(item), false, false, null);
				EngineLoop.Step();
				return view;
			}
			ItemUnlockCentral.UnlockFishingRodSkin(FishingRodSkins.Stunner);
			ItemUnlockCentral.UnlockHookSkin(HookSkins.Speed);
			ItemUnlockedView popup = Popup(FishingRodSkins.Stunner);
			bool closed = false;
			popup.Closed += view => closed = true;
			Assert.Equal("Stunner", Child(popup, "Name").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("StunnerFishingRodIcon", Child(popup, "Icon").GetComponent<tk2dSprite>().spriteName);
			// The left button equips the item, marks it seen and closes the popup.
			Tap(-300, -300);
			Assert.True(closed);
			Assert.Equal(FishingRodSkins.Stunner, SaveManager.GetSelectedFishingRodSkin());
			Assert.True(SaveManager.IsFishingRodSkinVisualized(FishingRodSkins.Stunner));

			Popup(HookSkins.Speed);
			// The right button skips: the hook stays Default and Speed stays unseen.
			Tap(300, -300);
			Assert.Equal(HookSkins.Default, SaveManager.GetSelectedHookSkin());
			Assert.False(SaveManager.IsHookSkinVisualized(HookSkins.Speed));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
