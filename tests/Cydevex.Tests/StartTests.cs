/*
 * Runs the start scene on the engine loop and checks where it leads. Boot builds the start object
 * with both start components and wakes it. RunUntilLoaded then steps until the named scene is
 * active and no LoadingView is left. The facts check the loaded sound banks and the saved touch
 * control and version for a first run and for a player who has seen the intro. A third fact checks
 * how the pooled loading view moves in and out of its pool.
 */
using System.Collections.Generic;
using FMODUnity;
using peldador.Cydevex;
using peldador.Cydevex.Persistence;
using peldador.Cydevex.Views.Loading;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cydevex.Tests {
	public class StartTests : EngineTest {
		// As the player opens the first scene: the object holding StartScript and StartSceneScript, awoken together.
		internal static void Boot() {
			SceneManager.SetActiveSceneName("StartScene");
			var startScene = new GameObject("StartScene");
			// The object is deactivated before the components are added, so neither wakes as it is
			// added; activating it at the end wakes both with each other already present.
			startScene.SetActive(false);
			startScene.AddComponent<StartScript>();
			startScene.AddComponent<StartSceneScript>();
			startScene.SetActive(true);
		}

		internal static bool RunUntilLoaded(string scene) {
			// Both conditions must hold. A matching scene name alone would pass while the loading
			// view is still up, so the check also waits for the view to go away. RunUntil returns
			// false if the step budget runs out first.
			return EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == scene && Object.FindObjectOfType<LoadingView>() == null, 600);
		}

		/// <summary>
		/// These are the bank names the RuntimeManager instance holds at the moment of the call;
		/// the facts check them by name with Contains.
		/// </summary>
		static ICollection<string> Banks { get { return RuntimeManager.Instance.loadedBanks.Keys; } }

		[Fact]
		public void FirstRunBootsIntoTheIntroCinematicBehindTheLoadingView() {
			Boot();
			Assert.NotNull(Object.FindObjectOfType<LoadingView>());
			Assert.Contains("LevelSelect Bank", Banks);
			Assert.NotNull(GameObject.Find("PrefabPool_Prefabs/Views/WhiteLoadingView"));

			Assert.True(RunUntilLoaded("Cinematics"));
			Assert.Equal(CutsceneType.Intro, LoadingManager.CustomParameter);
			Assert.Contains("SharedGame Bank", Banks);
			// A fresh save leaves the Fixed touch control and records the last version played once
			// the cinematic scene is reached.
			Assert.Equal(TouchMovementControllerTypes.Fixed, SaveManager.GetCurrentTouchMovementControllerType());
			Assert.Equal("1.0.5", SaveManager.GetLastVersionPlayed());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void SeenIntroBootsIntoTheMainMenuAndABeatenLevel1_3KeepsTheTouchControl() {
			// Both save values are written before Boot, so the start flow reads them. They send it
			// to the main menu rather than the intro, and the Joystick control is kept.
			SaveManager.SetHasAlreadySeenIntroCinematic();
			PersistenceBridge.PersistenceManager.SetInt32("IsLevel_1_3_Beaten", 1);
			Boot();

			Assert.True(RunUntilLoaded("MainMenu"));
			Assert.Contains("Chapter3 Bank", Banks);
			Assert.Equal(TouchMovementControllerTypes.Joystick, SaveManager.GetCurrentTouchMovementControllerType());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void PooledLoadingViewStaysOutUntilClosedThenIsPoppedAgain() {
			LayerManager.Initialize(1920, 1080, 540f, false);
			PoolManager.Instance.CreatePoolsUsingDatabase();
			// PopWithoutPoolElement hands out the view component itself. Showing it lifts it to
			// camera depth 999 and stops the layer manager listening to input.
			LoadingView view = PoolManager.Instance.PopWithoutPoolElement<LoadingView>();
			view.Show();
			Assert.True(view.gameObject.activeInHierarchy);
			Assert.Equal(999f, view.GetComponent<Camera>().depth);
			Assert.False(LayerManager.Instance.ListenInputs);

			// PushAllElements leaves a shown view active; only Close hides it, gives input back,
			// and puts it where the next pop returns the same instance.
			PoolManager.Instance.PushAllElements();
			Assert.True(view.gameObject.activeInHierarchy);

			view.Close();
			Assert.False(view.gameObject.activeInHierarchy);
			Assert.True(LayerManager.Instance.ListenInputs);
			Assert.Same(view, PoolManager.Instance.PopWithoutPoolElement<LoadingView>());
		}
	}
}
