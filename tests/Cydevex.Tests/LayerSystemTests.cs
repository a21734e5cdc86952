/*
 * Checks the layer system's input routing, and the views built on it, by stepping the engine loop
 * with scripted mouse, key and pad input and asserting which button callbacks ran. Each button
 * registered through View appends "<name> down" or "<name> up" to mClicks, so the expected order
 * of events is compared as a list. The constructor runs before each test and sets the
 * LayerManager's screen size and its Y and Z offsets; the (0, 40000, 20000) position asserted for
 * a layer added on top comes from those offsets. Later tests boot the game through StartTests and
 * hook SceneManager.sceneLoaded to build a scene's objects in code as soon as that scene loads.
 */
using System.Collections.Generic;
using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.Cinematic;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Views.Loading;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Utils.LayerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cydevex.Tests {
	public class LayerSystemTests : EngineTest {
		/// <summary>
		/// Middle of the 1920 by 1080 screen set in the constructor; the tests expect a tap here to
		/// reach a button at a view's local origin.
		/// </summary>
		static readonly Vector3 CENTER = new Vector3(960, 540, 0);
		/// <summary>
		/// xUnit builds a new instance of the class for each test, so the list starts empty in
		/// every test; tests that tap twice clear it in between.
		/// </summary>
		readonly List<string> mClicks = new List<string>();

		public LayerSystemTests() {
			// Each test begins by initialising the manager for a 1920 by 1080 screen, before any
			// view exists.
			LayerManager.Initialize(1920, 1080, 540f, false);
			// These offsets decide where a layer added on top lands: ViewAddedOnTop expects Pause
			// at y 40000 and z 20000, with x left at 0.
			LayerManager.Instance.YOffset = 40000;
			LayerManager.Instance.ZOffset = 20000;
		}

		// A view as a view prefab holds it: a camera, and a button (a collider in front of the camera) registered by name.
		DynamicInputReceivable View(string name, out GameObject button) {
			DynamicInputReceivable view = DynamicInputReceivable.Create(name);
			button = new GameObject(name + "Button");
			// The box is 200 by 200, so moving the button 500 along x, as the non-exclusive test
			// does, takes it off CENTER.
			button.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
			// Both callbacks log the button's own name, so the button of View("Map") logs
			// "MapButton down" and then "MapButton up".
			view.AddClickableObject(button, go => mClicks.Add(go.name + " down"), go => mClicks.Add(go.name + " up"));
			button.transform.localPosition = new Vector3(0, 0, 10);
			return view;
		}

		/// <summary>
		/// One frame with the left button held and one after release, so press and release each get
		/// their own frame; the pointer stays at screenPosition afterwards. It is internal and
		/// static so LevelSelectTests can use it through using static.
		/// </summary>
		internal static void Tap(Vector3 screenPosition) {
			Input.mousePosition = screenPosition;
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			Input.SetMouseButton(0, false);
			EngineLoop.Step();
		}

		[Fact]
		public void ViewAddedOnTopTakesTheInputUntilItIsRemoved() {
			View("Map", out _);
			// This frame runs with only Map present, so Map is already the view underneath when
			// Pause goes on top.
			EngineLoop.Step();
			DynamicInputReceivable pause = View("Pause", out _);
			// Pause starts inactive; the asserts below expect AddLayerOnTop to place it at the
			// offsets and give its camera depth 1.
			pause.gameObject.SetActive(false);

			LayerManager.Instance.AddLayerOnTop(pause.gameObject, true);
			Assert.Equal(new Vector3(0, 40000, 20000), pause.transform.position);
			Assert.Equal(1f, pause.GetComponent<Camera>().depth);
			Tap(CENTER);
			// Map's button sits under the same point but logs nothing while Pause is on top.
			Assert.Equal(new[] { "PauseButton down", "PauseButton up" }, mClicks);

			mClicks.Clear();
			// Once Pause is removed, the same tap reaches Map again.
			LayerManager.Instance.RemoveLayer(pause.gameObject);
			Tap(CENTER);
			Assert.Equal(new[] { "MapButton down", "MapButton up" }, mClicks);
			// EngineLoop.Exceptions gathers whatever was thrown during the steps; empty means no
			// frame failed.
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void NonExclusiveViewPassesOnTouchesItsButtonsMiss() {
			View("Map", out _);
			EngineLoop.Step();
			DynamicInputReceivable hud = View("Hud", out GameObject hudButton);
			// Added with false, unlike Pause: touches that miss Hud's buttons go on to the view
			// below.
			LayerManager.Instance.AddLayerOnTop(hud.gameObject, false);

			// At x 500 the 200-wide box no longer covers CENTER, so the tap misses Hud and reaches
			// Map.
			hudButton.transform.localPosition = new Vector3(500, 0, 10);
			Tap(CENTER);
			Assert.Equal(new[] { "MapButton down", "MapButton up" }, mClicks);

			mClicks.Clear();
			hudButton.transform.localPosition = new Vector3(0, 0, 10);
			// With the button back over CENTER, Hud takes the tap and Map logs nothing.
			Tap(CENTER);
			Assert.Equal(new[] { "HudButton down", "HudButton up" }, mClicks);
		}

		[Fact]
		public void ButtonPressPlaysItsTouchEffectAndReleaseOutsideCancelsTheAction() {
			View("Menu", out GameObject button);
			button.AddComponent<ITouchable>();
			// With these on the button, a press scales it to 0.95 and a release restores 1.
			button.AddComponent<ResizingEffect>();
			EngineLoop.Step();

			Input.mousePosition = CENTER;
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			Assert.Equal(0.95f, button.transform.localScale.x, 3);

			// 600 to the right lies far outside the 200-wide box, so this release happens off the
			// button: the scale returns to 1, but the up callback never runs and only "MenuButton
			// down" is logged.
			Input.mousePosition = CENTER + new Vector3(600, 0, 0);
			Input.SetMouseButton(0, false);
			EngineLoop.Step();
			Assert.Equal(1f, button.transform.localScale.x, 3);
			Assert.Equal(new[] { "MenuButton down" }, mClicks);
		}

		[Fact]
		public void DraggingAScrollingAreaScrollsItAndCancelsTheButtonUnderTheFinger() {
			DynamicInputReceivable view = View("List", out GameObject button);
			var content = new GameObject("Content");
			// Content stays inactive while it is built; Unity runs a component's Awake only once
			// its object is active, so the ScrollingArea added below first wakes after both corner
			// fields are set.
			content.SetActive(false);
			content.transform.SetParent(view.transform, false);
			content.transform.localPosition = new Vector3(0, 0, 10);
			button.transform.SetParent(content.transform, false);
			button.transform.localPosition = Vector3.zero;
			// Four rows at y 0, -300, -600 and -900, each scaled to 400 by 200, so the content
			// reaches far below the area.
			for (int i = 0; i < 4; i++) {
				var row = new GameObject("Row" + i);
				row.AddComponent<MeshRenderer>();
				row.transform.SetParent(content.transform, false);
				row.transform.localPosition = new Vector3(0, -300 * i, 0);
				row.transform.localScale = new Vector3(400, 200, 1);
			}
			ScrollingArea area = content.AddComponent<ScrollingArea>();
			// Corners at (200, 100) and (-200, -300) make a scroll area 400 wide and 400 tall
			// around the button; each corner object goes into the ScrollingArea field of its own
			// name.
			foreach (var corner in new[] { ("ScrollAreaTopRight", new Vector3(200, 100, 0)), ("ScrollAreaBottomLeft", new Vector3(-200, -300, 0)) }) {
				var go = new GameObject(corner.Item1);
				go.transform.SetParent(view.transform, false);
				go.transform.localPosition = corner.Item2;
				Set(area, corner.Item1, go);
			}
			content.SetActive(true);
			EngineLoop.Step();

			Input.mousePosition = CENTER;
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			// Moving the held pointer up 200 pixels drags the content up the same 200, as the next
			// assert checks.
			Input.mousePosition = CENTER + new Vector3(0, 200, 0);
			EngineLoop.Step();
			Assert.Equal(200f, content.transform.localPosition.y, 1);
			Input.SetMouseButton(0, false);
			EngineLoop.Step();
			// The drag cancels the press on the button, so the release fires no up callback.
			Assert.Equal(new[] { "ListButton down" }, mClicks);
		}

		[Fact]
		public void EnterEffectSlidesTheViewInAndHoldsInputUntilItEnds() {
			DynamicInputReceivable view = View("Popup", out GameObject button);
			view.gameObject.SetActive(false);
			var slide = new GameObject("Slide");
			slide.SetActive(false);
			// With ToLeft, the asserts expect the slice to start one screen width (1920) to the
			// right and slide left onto the view.
			slide.AddComponent<LayerSliceEffectMovement>().MovementType = LayerSliceEffectMovement.MovementTypes.ToLeft;
			slide.transform.SetParent(view.transform, false);
			button.transform.SetParent(slide.transform, false);
			slide.SetActive(true);

			LayerManager.Instance.AddLayerOnTop(view.gameObject, true);
			Assert.Equal(1920f, slide.transform.position.x, 1);
			// A tap on the button's place during the slide is ignored, because the view holds
			// input until its enter effect ends.
			Tap(CENTER + new Vector3(1920, 0, 0));
			Assert.Empty(mClicks);

			// After one second the slice has reached the view's own position, and the button at
			// CENTER takes taps.
			EngineLoop.RunSeconds(1f);
			Assert.Equal(view.transform.position, slide.transform.position);
			Tap(CENTER);
			Assert.Equal(new[] { "PopupButton down", "PopupButton up" }, mClicks);
		}

		// Sets a serialized field, as the scene file would.

		static GameObject Text(Transform parent, string name, string text) {
			// Makes a named child whose tk2dTextMesh holds the text, and returns the GameObject so
			// callers can pass it to a field or look up its mesh.
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.AddComponent<tk2dTextMesh>().text = text;
			return go;
		}

		// The "Cinematics" scene: the controller with its takes and texts, and the animation bridge of the timeline.
		static CinematicAnimationBridge CinematicScene() {
			var root = new GameObject("Cinematic");
			// The root stays inactive until every field is set, so the controller's Awake and
			// OnEnable, which Unity runs on activation, find them filled.
			root.SetActive(false);
			root.AddComponent<Camera>();
			CinematicController controller = root.AddComponent<CinematicController>();
			Set(controller, "_cinematicIntro", Text(root.transform, "Intro", ""));
			Set(controller, "_cinematicFinal", Text(root.transform, "Final", ""));
			Set(controller, "_subtitlesObj", Text(root.transform, "Subtitles", "A subtitle line about this long"));
			Set(controller, "_touchToSkipObj", Text(root.transform, "TouchToSkip", "Touch to skip"));
			Set(controller, "_pressAnyBtnToSkipObj", Text(root.transform, "PressAnyButtonToSkip", "Press any button to skip"));
			// Set hands back the component it was given; that is how the bridge on the Intro child
			// is kept after its controller field is set.
			CinematicAnimationBridge bridge = Set(root.transform.Find("Intro").gameObject.AddComponent<CinematicAnimationBridge>(), "_cinematicController", controller);
			root.SetActive(true);
			return bridge;
		}

		[Fact]
		public void CinematicShowsItsSubtitlesAndTheSecondPressSkipsToTheMainMenu() {
			CinematicAnimationBridge bridge = null;
			// Builds the scene's objects when Cinematics loads and keeps the bridge for the test.
			SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Cinematics") bridge = CinematicScene(); };
			StartTests.Boot();
			Assert.True(StartTests.RunUntilLoaded("Cinematics"));

			// Calls ActivateText on the bridge by name; 0.6 s later the Subtitles mesh holds the
			// Take01 line at full alpha instead of its preset text.
			bridge.SendMessage("ActivateText", CinematicController.eSubtitles.Take01);
			EngineLoop.RunSeconds(0.6f);
			tk2dTextMesh subtitles = GameObject.Find("Subtitles").GetComponent<tk2dTextMesh>();
			Assert.Equal("[Intro cinematic, take 1]", subtitles.text);
			Assert.Equal(1f, subtitles.color.a);

			// The first tap does not mark the intro as seen; only the second does, and then
			// MainMenu loads.
			Tap(CENTER);
			Assert.False(SaveManager.GetHasAlreadySeenIntroCinematic());
			Tap(CENTER);
			Assert.True(SaveManager.GetHasAlreadySeenIntroCinematic());
			Assert.True(StartTests.RunUntilLoaded("MainMenu"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>
		/// Runs once with a tap and once with the X key; both must lead to world 1's level select.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TitleScreenTouchSignsInAndLoadsTheLevelSelect(bool keyboard) {
			// With the intro marked seen, booting reaches MainMenu; the tests in this class that
			// skip this call reach Cinematics instead.
			SaveManager.SetHasAlreadySeenIntroCinematic();
			SceneManager.sceneLoaded += (scene, mode) => {
				if (scene.name != "MainMenu") return;
				var title = new GameObject("Title");
				// The title root stays inactive until both of its text fields are set.
				title.SetActive(false);
				title.AddComponent<Camera>();
				TouchToPlay touchToPlay = title.AddComponent<TouchToPlay>();
				Set(touchToPlay, "_touchToPlayObj", Text(title.transform, "TouchToPlay", "Touch to play"));
				Set(touchToPlay, "_pressAnyBtnToPlayObj", Text(title.transform, "PressAnyButtonToPlay", "Press any button to play"));
				title.SetActive(true);
			};
			StartTests.Boot();
			Assert.True(StartTests.RunUntilLoaded("MainMenu"));
			// One more frame runs before the sign-in check.
			EngineLoop.Step();
			Assert.True(Social.localUser.authenticated);

			if (keyboard) {
				// X is held for one frame and then released; RunUntilLoaded steps on from there.
				Input.SetKey(KeyCode.X, true);
				EngineLoop.Step();
				Input.SetKey(KeyCode.X, false);
			} else Tap(CENTER);
			Assert.True(StartTests.RunUntilLoaded(LevelNameManager.GetLevelSelectSceneName(1)));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void LoadWithAliasShowsTheWhiteLoadingViewUntilTheSceneIsLoaded() {
			StartTests.Boot();
			Assert.True(StartTests.RunUntilLoaded("Cinematics"));
			// A checkpoint is set so the final assert can see the load clear it to null.
			LoadingManager.Checkpoint = 2;

			LoadingManagerAdditions.LoadLevelSelectWithAlias(WhiteLoadingView.ALIAS);
			// The white loading view is up right after the call, with camera depth 999, and must
			// deactivate within the 600 bound once level select 1 has loaded.
			WhiteLoadingView white = Object.FindObjectOfType<WhiteLoadingView>();
			Assert.Equal(999f, white.GetComponent<Camera>().depth);
			Assert.True(EngineLoop.RunUntil(() => !white.gameObject.activeSelf, 600));
			Assert.Equal(LevelNameManager.GetLevelSelectSceneName(1), SceneManager.GetActiveScene().name);
			Assert.Null(LoadingManager.Checkpoint);
		}

		[Fact]
		public void ViewOnTopGetsItsDataPackAndGivesTheInputBackWhenItClosesItself() {
			StartTests.Boot();
			Assert.True(StartTests.RunUntilLoaded("Cinematics"));
			// Map is the view underneath, used to check that input comes back to it.
			View("Map", out _);
			var intro = new GameObject("LevelIntroView");
			intro.SetActive(false);
			intro.AddComponent<Camera>();
			LevelIntroView view = intro.AddComponent<LevelIntroView>();
			Set(view, "_levelNameTextMesh", Text(intro.transform, "LevelName", "Level 00").GetComponent<tk2dTextMesh>());
			Set(view, "_chapterNameTextMesh", Text(intro.transform, "ChapterName", "[Chapter 0]").GetComponent<tk2dTextMesh>());
			EngineLoop.Step();

			// The data pack LevelIdentification(2, 3) fills the texts as "Level 3" and "[Chapter
			// 2]", so its first value is the chapter and its second the level.
			LayerManager.Instance.AddLayerOnTop(intro, true, new LevelIdentification(2, 3));
			Assert.Equal("Level 3", intro.transform.Find("LevelName").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("[Chapter 2]", intro.transform.Find("ChapterName").GetComponent<tk2dTextMesh>().text);
			// While the intro is on top, the tap reaches no button.
			Tap(CENTER);
			Assert.Empty(mClicks);

			// After 1.6 s the intro has closed itself and Map takes taps again.
			EngineLoop.RunSeconds(1.6f);
			Tap(CENTER);
			Assert.Equal(new[] { "MapButton down", "MapButton up" }, mClicks);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
