/*
 * Drives the world map, its HUD, the whale dialog, settings, pause and credits through booted
 * scenes. BootIntoLevelSelect boots to MainMenu and then loads LevelSelect_1, whose objects
 * LevelSelectScene builds from the sceneLoaded hook. Each test first writes save state through
 * SaveManager and LevelUnlockManager, so the map opens in the state under test. Input comes from
 * Tap (imported from LayerSystemTests), from keys, and from Press for Rewired actions; the asserts
 * then check save data, the active scene and which views are active or registered.
 */
using peldador.Cydevex;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Views;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Cydevex.Views.LayerSystemViews.Credits;
using peldador.Cydevex.Views.LevelSelect;
using peldador.Cydevex.Views.Loading;
using peldador.Utils.Pause;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Cydevex.Tests.LayerSystemTests;

namespace Cydevex.Tests {
	public class LevelSelectTests : EngineTest {
		/// <summary>
		/// Middle of the 1920 by 1080 screen, as in LayerSystemTests.
		/// </summary>
		static readonly Vector3 CENTER = new Vector3(960, 540, 0);

		/// <summary>
		/// Makes a child at local (x, 0, 10), in front of a camera on the parent, and adds the
		/// components in the order given; callers look them up afterwards.
		/// </summary>
		static GameObject Child(GameObject parent, string name, float x, params System.Type[] components) {
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, 0, 10);
			foreach (System.Type type in components) go.AddComponent(type);
			return go;
		}

		/// <summary>
		/// Holds the Rewired action for player 0 for one frame and releases it for another, the pad
		/// counterpart of Tap.
		/// </summary>
		static void Press(int action) {
			Rewired.ReInput.players.GetPlayer(0).SetButton(action, true);
			EngineLoop.Step();
			Rewired.ReInput.players.GetPlayer(0).SetButton(action, false);
			EngineLoop.Step();
		}

		/// <summary>
		/// Reads the tk2dTextMesh at path under the view; with a wrong path Find gives null and the
		/// call throws.
		/// </summary>
		static string Text(Component view, string path) {
			return view.transform.Find(path).GetComponent<tk2dTextMesh>().text;
		}

		// The "LevelSelect_1" scene: the view's camera with its limits, the map under the fake camera mover with
		// two level shortcuts, the path of dots between them, their totems and the whale.
		static void LevelSelectScene() {
			var root = new GameObject("LevelSelect");
			root.SetActive(false);
			// An orthographicSize of 540 makes the camera 1080 units tall on a 1080-pixel screen,
			// one unit per pixel: level 2's shortcut at x 200 shows at screen x 960 + 200 = 1160.
			root.AddComponent<Camera>().orthographicSize = 540;
			root.AddComponent<BoxCollider>().size = new Vector3(1920, 1080, 1);
			root.AddComponent<PausableBehaviour>();
			LevelSelectView view = root.AddComponent<LevelSelectView>();
			GameObject map = Child(root, "FakeCameraMover", 0);
			for (int i = 1; i <= 2; i++) {
				// i * 400 - 600 puts level 1 at x -200 and level 2 at x 200, each with a 100 by
				// 100 collider and its totem at the same x.
				GameObject shortcut = Child(map, "LevelShortcut_" + i, i * 400 - 600, typeof(PausableBehaviour), typeof(BoxCollider));
				shortcut.GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
				Set(shortcut.AddComponent<LevelShortcut>(), "_levelIndex", i);
				Child(shortcut, "Sprite", 0, typeof(SpriteRenderer));
				GameObject totem = Child(map, "TotemIcon_" + i, i * 400 - 600);
				Child(totem, "Animator", 0, typeof(Animator), typeof(TotemIconAnimationBridge));
				Set(totem.AddComponent<TotemIcon>(), "_levelIndex", i);
			}
			// The path is named after its ends, level 1 to level 2, and its dots at -100 and 100
			// sit between the two shortcuts.
			GameObject path = Child(map, "1_2", 0, typeof(PausableBehaviour));
			Child(path, "Dot1", -100, typeof(PathDot));
			Child(path, "Dot2", 100, typeof(PathDot));
			Set(Set(path.AddComponent<Path>(), "_originLevelIndex", 1), "_destinationLevelIndex", 2);
			GameObject whale = Child(map, "Whale", 0);
			Child(whale, "Animator", 0, typeof(Animator), typeof(WhaleAnimationBridge));
			Set(view, "_whale", whale.AddComponent<Whale>());
			Set(view, "_fakeCameraMover", map);
			Set(view, "_worldNumber", 1);
			// Activated only after all fields are set, like the other scene builders.
			root.SetActive(true);
		}

		static void BootIntoLevelSelect() {
			SaveManager.SetHasAlreadySeenIntroCinematic();
			StartTests.Boot();
			Assert.True(StartTests.RunUntilLoaded("MainMenu"));
			// Hooked after MainMenu is reached and before the load starts, so the builder runs
			// when LevelSelect_1 loads.
			SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "LevelSelect_1") LevelSelectScene(); };
			LoadingManagerAdditions.LoadLevelSelect();
			Assert.True(StartTests.RunUntilLoaded("LevelSelect_1"));
		}

		[Fact]
		public void PendingUnlockShowsThePathAndLevelThenTheWhaleSwimsThereAndPlayOpensIt() {
			SaveManager.SetIsLevelBeaten(new LevelIdentification(1, 1), true);
			// Level 1 is beaten and level 2 unlocked through LevelUnlockManager, which leaves the
			// unlock animation pending until the map plays it.
			LevelUnlockManager.UnlockLevel(new LevelIdentification(1, 2));
			// Marking the dialog as seen keeps the whale dialog out of the way; the dialog test
			// leaves this out.
			SaveManager.SetDisplayedDialogForLevelSelect(1, true);
			BootIntoLevelSelect();
			Whale whale = Object.FindObjectOfType<Whale>();
			GameObject shortcut2 = GameObject.Find("LevelSelect").transform.Find("FakeCameraMover/LevelShortcut_2").gameObject;
			// Level 2's shortcut stays hidden until the unlock plays.
			Assert.False(shortcut2.activeSelf);

			Assert.True(EngineLoop.RunUntil(() => whale.IsTravelling, 600));
			// The test fires the whale bridge's move event once travelling starts; the HUD shows
			// up after the whale reaches level 2, and the pending flag is cleared.
			whale.GetComponentInChildren<WhaleAnimationBridge>().OnShouldBeginMoving();
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<LevelSelectHUDView>() != null, 600));
			Assert.True(shortcut2.activeSelf);
			Assert.Equal(2, whale.CurrentLevelIndex);
			Assert.False(SaveManager.IsLevelUnlockAnimationPending(new LevelIdentification(1, 2)));

			// A tap 430 below the centre, at (960, 110), opens the selected level 2, whose scene
			// is 1_2.
			Tap(CENTER + new Vector3(0, -430, 0));
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "1_2", 600));
			Assert.Empty(EngineLoop.Exceptions);
		}
	
		[Fact]
		public void PendingBeatOfTheLastLevelBreaksItsTotemThenOpensTheNextCampaign() {
			SaveManager.SetIsLevelBeaten(new LevelIdentification(1, 1), true);
			SaveManager.SetIsLevelUnlocked(new LevelIdentification(1, 2), true);
			// BeatLevel on level 2, the last shortcut of this world, leaves a beat animation
			// pending.
			LevelUnlockManager.BeatLevel(new LevelIdentification(1, 2));
			SaveManager.SetDisplayedDialogForLevelSelect(1, true);
			BootIntoLevelSelect();
			Animator totem = GameObject.Find("TotemIcon_2").GetComponentInChildren<Animator>();
			Assert.Equal("Idle", totem.CurrentState);

			// The totem goes from Idle to Broken; after the bridge's finished event it rests in
			// BrokenStatic, and world 2's map loads.
			Assert.True(EngineLoop.RunUntil(() => totem.CurrentState == "Broken", 600));
			totem.GetComponent<TotemIconAnimationBridge>().OnBrokenAnimationFinished();
			Assert.Equal("BrokenStatic", totem.CurrentState);
			Assert.True(StartTests.RunUntilLoaded("LevelSelect_2"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void WithASkinUnlockedOpeningALevelShowsTheItemsScreenFirst() {
			// With a skin unlocked before boot, COMMIT opens the items screen: after 60 frames
			// that view is active and the scene is still LevelSelect_1.
			SaveManager.SetIsHookSkinUnlocked(HookSkins.Area, true);
			SaveManager.SetDisplayedDialogForLevelSelect(1, true);
			BootIntoLevelSelect();
			EngineLoop.Step();
			Press(RewiredConsts.Action.COMMIT);
			EngineLoop.Run(60);
			Assert.True(Object.FindObjectOfType<ItemsCategoriesView>().gameObject.activeSelf);
			Assert.Equal("LevelSelect_1", SceneManager.GetActiveScene().name);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void HudAdvancesToTheNextCampaignOnlyOnceItsLastLevelIsBeaten() {
			SaveManager.SetIsLevelBeaten(new LevelIdentification(1, 1), true);
			SaveManager.SetIsLevelUnlocked(new LevelIdentification(1, 2), true);
			SaveManager.SetDisplayedDialogForLevelSelect(1, true);
			BootIntoLevelSelect();
			EngineLoop.Step();
			LevelSelectHUDView hud = Object.FindObjectOfType<LevelSelectHUDView>();
			// With level 2 unlocked but not beaten, the HUD shows level 1, the advance button is
			// hidden and TAB_NEXT does not leave LevelSelect_1.
			Assert.Equal("[Campaign 1] - Level 1", Text(hud, "CampaignName"));
			Assert.False(hud.transform.Find("AdvanceButton").gameObject.activeSelf);
			Press(RewiredConsts.Action.TAB_NEXT);
			EngineLoop.Run(60);
			Assert.Equal("LevelSelect_1", SceneManager.GetActiveScene().name);

			// Once level 2 is beaten, RIGHT selects it and shows the advance button, and a tap at
			// the right edge, (1760, 540), loads LevelSelect_2.
			SaveManager.SetIsLevelBeaten(new LevelIdentification(1, 2), true);
			Press(RewiredConsts.Action.RIGHT);
			Assert.Equal("[Campaign 1] - Level 2", Text(hud, "CampaignName"));
			Assert.True(hud.transform.Find("AdvanceButton").gameObject.activeSelf);
			Tap(CENTER + new Vector3(800, 0, 0));
			Assert.True(StartTests.RunUntilLoaded("LevelSelect_2"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void WhaleDialogTypesItsLinesAPressCompletesThemAndTheLastClosesItForTheHud() {
			// Without the dialog flag, the whale dialog opens when the map opens.
			BootIntoLevelSelect();
			WhaleDialogView dialog = Object.FindObjectOfType<WhaleDialogView>();
			Assert.True(EngineLoop.RunUntil(() => Text(dialog, "Background/Text").Length > 3, 600));
			// Assert.StartsWith takes the expected start first, so this checks that the typed text
			// is a prefix of the full first line; the next assert checks that the line is not yet
			// complete.
			Assert.StartsWith(Text(dialog, "Background/Text"), "[Whale, chapter 1, line 1]");
			Assert.NotEqual("[Whale, chapter 1, line 1]", Text(dialog, "Background/Text"));

			// A tap on the screen completes the line at once; (1760, 90) is the dialog's button,
			// labelled Next.
			Tap(CENTER);
			Assert.Equal("[Whale, chapter 1, line 1]", Text(dialog, "Background/Text"));
			Assert.Equal("Next", Text(dialog, "Button/Label"));
			Tap(new Vector3(1760, 90, 0));
			Assert.True(EngineLoop.RunUntil(() => Text(dialog, "Button/Label") == "Next" && dialog.transform.Find("Button").gameObject.activeSelf, 600));
			Assert.Equal("[Whale, chapter 1, line 2]", Text(dialog, "Background/Text"));
			// This press moves to the third line, the centre tap completes it, and the label turns
			// to OK on that last line.
			Tap(new Vector3(1760, 90, 0));
			Tap(CENTER);
			Assert.Equal("OK", Text(dialog, "Button/Label"));
			// OK closes the dialog, the HUD follows, and the dialog flag for world 1 is saved.
			Tap(new Vector3(1760, 90, 0));
			Assert.True(EngineLoop.RunUntil(() => !dialog.gameObject.activeSelf, 600));
			Assert.NotNull(Object.FindObjectOfType<LevelSelectHUDView>());
			Assert.True(SaveManager.DisplayedDialogForLevelSelect(1));
			Assert.Empty(EngineLoop.Exceptions);
		}
	
		[Fact]
		public void SettingsTakeTheInputAloneSetTheVolumeAndJoystickTypeCloseOnEscapeAndOpenTheCredits() {
			SaveManager.SetIsLevelUnlocked(new LevelIdentification(1, 2), true);
			SaveManager.SetDisplayedDialogForLevelSelect(1, true);
			BootIntoLevelSelect();
			EngineLoop.Step();
			// (1760, 970), at the top right, opens the settings; one second lets them finish
			// opening.
			Tap(new Vector3(1760, 970, 0));
			EngineLoop.RunSeconds(1f);
			SettingsView settings = Object.FindObjectOfType<SettingsView>();
			// The control type starts as Fixed, with sprite SettingsControl01.
			Assert.Equal(TouchMovementControllerTypes.Fixed, SaveManager.GetCurrentTouchMovementControllerType());
			Assert.Equal("SettingsControl01", settings.transform.Find("Right/ControlButton").GetComponent<tk2dSprite>().spriteName);

			// Pressing the music slider at x 1060 sets the volume to 0.75 at once; dragging to x
			// 700 and releasing leaves 0 saved and sprite 8 shown.
			Input.mousePosition = new Vector3(1060, 590, 0);
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			Assert.Equal(0.75f, SoundManager.MusicVolume, 3);
			Input.mousePosition = new Vector3(700, 590, 0);
			EngineLoop.Step();
			Input.SetMouseButton(0, false);
			EngineLoop.Step();
			Assert.Equal(0f, SaveManager.GetMusicVolume());
			Assert.Equal(8, settings.transform.Find("MusicSprite").GetComponent<tk2dSprite>().spriteId);
			// The settings take the input alone: a tap on the slider over level 2, and RIGHT, leave the level select as it was.
			Tap(new Vector3(1120, 560, 0));
			Press(RewiredConsts.Action.RIGHT);
			EngineLoop.RunSeconds(1f);
			Assert.Equal(0.9f, SoundManager.MusicVolume, 3);
			Assert.Equal(1, Object.FindObjectOfType<LevelSelectView>().SelectedLevelIndex);
			Assert.Equal("LevelSelect_1", SceneManager.GetActiveScene().name);

			// Each tap at (1560, 540) switches the control type between Fixed and Free and swaps
			// the button's sprite.
			Tap(new Vector3(1560, 540, 0));
			Assert.Equal(TouchMovementControllerTypes.Free, SaveManager.GetCurrentTouchMovementControllerType());
			Assert.Equal("SettingsControl012", settings.transform.Find("Right/ControlButton").GetComponent<tk2dSprite>().spriteName);
			Tap(new Vector3(1560, 540, 0));
			Assert.Equal(TouchMovementControllerTypes.Fixed, SaveManager.GetCurrentTouchMovementControllerType());

			// Return with no pad does nothing, Escape closes; reopened, the credits button opens the credits.
			foreach (KeyCode key in new[] { KeyCode.Return, KeyCode.Escape }) {
				// Each key is held for one frame, then a second runs for any close animation.
				Input.SetKey(key, true);
				EngineLoop.Step();
				Input.SetKey(key, false);
				EngineLoop.RunSeconds(1f);
			}
			// Escape has taken the settings out of the layer manager.
			Assert.False(peldador.Utils.LayerSystem.LayerManager.Instance.IsRegistered(settings));
			Tap(new Vector3(1760, 970, 0));
			EngineLoop.RunSeconds(1f);
			// In the reopened settings, (360, 340) is the credits button.
			Tap(new Vector3(360, 340, 0));
			Assert.True(StartTests.RunUntilLoaded("Credits"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ControllerHudPauseViewPausesResumesAndQuitsToTheLevelSelectOfThePlayedCampaign() {
			StartTests.Boot();
			Assert.True(StartTests.RunUntilLoaded("Cinematics"));
			// Level 2_3 is loaded directly, so quitting later must lead to LevelSelect_2.
			LoadingManager.LoadAnotherScene("2_3");
			Assert.True(StartTests.RunUntilLoaded("2_3"));
			var pauses = new System.Collections.Generic.List<bool>();
			// Records every pause change, so the sequence of opens and closes can be checked at
			// the end.
			PhysicsPauseManager.Instance.PauseStateChanged += pauses.Add;

			// The level's HUD canvas under the game camera, with its joysticks and pause button; Escape opens the pause view.
			var camera = new GameObject("GameCamera");
			camera.AddComponent<Camera>();
			GameObject hud = Child(camera, "ControllerHUD", 0, typeof(RectTransform), typeof(EventSystem));
			// The HUD stays inactive until its fields are set.
			hud.SetActive(false);
			ControllerHUD controllerHud = hud.AddComponent<ControllerHUD>();
			foreach (string field in new[] { "_joystickTransform", "_fixedJoystickTransform", "_fishJoystickTransform" })
				Set(controllerHud, field, Child(hud, field, 0, typeof(RectTransform)).GetComponent<RectTransform>());
			Set(Set(controllerHud, "_mobileControls", Child(hud, "MobileControls", 0)), "_pauseButton", Child(hud, "PauseButton", 0));
			hud.SetActive(true);
			// Holds Escape for one frame, then runs a second so the view's transitions finish.
			void Escape() { Input.SetKey(KeyCode.Escape, true); EngineLoop.Step(); Input.SetKey(KeyCode.Escape, false); EngineLoop.RunSeconds(1f); }
			Escape();
			// While paused, the HUD's EventSystem is disabled; the tap at (560, 240) resumes the
			// game and enables it again.
			Assert.False(hud.GetComponent<EventSystem>().enabled);
			Tap(new Vector3(560, 240, 0));
			EngineLoop.RunSeconds(1f);
			Assert.True(hud.GetComponent<EventSystem>().enabled);

			// Escape, then PAUSE, opens the view once and closes it for good the second time.
			Escape();
			Escape();
			Press(RewiredConsts.Action.PAUSE);
			EngineLoop.RunSeconds(1f);
			Press(RewiredConsts.Action.PAUSE);
			EngineLoop.RunSeconds(1f);
			Assert.True(hud.GetComponent<EventSystem>().enabled);
			// Three open and close pairs, each adding true then false: Escape with the resume tap,
			// Escape twice, and PAUSE twice.
			Assert.Equal(new[] { true, false, true, false, true, false }, pauses);

			// With a pad, DOWN from the effects slider selects the music slider: LEFT and RIGHT move the music by 0.1, COMMIT keeps the view.
			Rewired.ReInput.Connect(new Rewired.Joystick("Gamepad"));
			// Opens the view through the HUD's pause handler rather than a key.
			controllerHud.OnPauseClick();
			EngineLoop.RunSeconds(1f);
			Press(RewiredConsts.Action.DOWN);
			Press(RewiredConsts.Action.LEFT);
			Assert.Equal(0.9f, SoundManager.MusicVolume, 3);
			Press(RewiredConsts.Action.RIGHT);
			Assert.Equal(1f, SoundManager.MusicVolume, 3);
			Press(RewiredConsts.Action.COMMIT);
			EngineLoop.RunSeconds(1f);
			// After COMMIT the pause view is still registered; (1360, 240) then quits to world 2's
			// map, the campaign of level 2_3.
			Assert.True(peldador.Utils.LayerSystem.LayerManager.Instance.IsRegistered(Object.FindObjectOfType<PauseView>()));
			Tap(new Vector3(1360, 240, 0));
			Assert.True(StartTests.RunUntilLoaded("LevelSelect_2"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void CreditsShowTheSkipButtonWhenTheyEndAndSkippingLoadsTheLevelSelect() {
			// A plain boot reaches Cinematics first.
			StartTests.Boot();
			Assert.True(StartTests.RunUntilLoaded("Cinematics"));
			GameObject skip = null;
			SceneManager.sceneLoaded += (scene, mode) => {
				if (scene.name != "Credits") return;
				var root = new GameObject("Credits");
				root.SetActive(false);
				root.AddComponent<Camera>().orthographicSize = 540;
				GameObject touchArea = Child(root, "TouchArea", 0, typeof(BoxCollider));
				touchArea.GetComponent<BoxCollider>().size = new Vector3(1920, 1080, 1);
				// The touch area lies at z 50, behind the skip button at z 10, and covers the
				// whole screen.
				touchArea.transform.localPosition = new Vector3(0, 0, 50);
				// At local x 800, with one unit per pixel, the skip button shows at screen x 960 +
				// 800 = 1760, where the tap below lands.
				skip = Child(root, "SkipButton", 800, typeof(BoxCollider));
				skip.GetComponent<BoxCollider>().size = new Vector3(200, 100, 1);
				Child(root, "Animation", 0, typeof(CreditsAnimationBridge));
				Set(Set(root.AddComponent<CreditsView>(), "_touchArea", touchArea), "_skipButton", skip);
				root.SetActive(true);
			};
			LoadingManager.LoadAnotherScene("Credits");
			Assert.True(StartTests.RunUntilLoaded("Credits"));
			// The skip button stays hidden until the animation bridge reports the end of the
			// credits.
			Assert.False(skip.activeSelf);

			Object.FindObjectOfType<CreditsAnimationBridge>().OnCreditsEnded();
			Assert.True(skip.activeSelf);
			Tap(new Vector3(1760, 540, 0));
			Assert.True(StartTests.RunUntilLoaded("LevelSelect_1"));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
