/*
 * Runs one-time global setup the first time any StartScript awakes; the static flag makes later
 * instances do nothing. It sets up the screen, frame rate, input, inventory, localization, pools,
 * schedulers, layers, loading and sound. It then adjusts a setting when the stored last-played
 * version differs from CURRENT_VERSION. Finally it sends OnLoadingFinished to this GameObject.
 */
using peldador.Cydevex.Controllers;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Cydevex.Inventory;
using static peldador.Cydevex.Persistence.PersistenceBridge;
using peldador.Cydevex.Views;
using peldador.Cydevex.Views.Loading;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace peldador.Cydevex {
	public class StartScript : MonoBehaviour {

		private static readonly string CURRENT_VERSION = "1.0.5";

		private static bool sIsInitialized;

		void Awake() {
			// sIsInitialized is static and never reset, so this block runs once per application
			// run, even when a scene holding this component loads again.
			if(!sIsInitialized) {
				sIsInitialized = true;

				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				Application.targetFrameRate = 60;

				RewiredInitializer.Initialize();

				InventoryManager.Load(SavedInventory.Instance);
				LocalizationManager.LoadWithoutFallback<UnityAssetLocalizationParser>();

				PoolInitializer.Initialize();
				ViewLoader.Initialize();


				GameTimeScheduler.Create();
				NextFrameScheduler.Create();
				CodeAnimationManager.Initialize();
				OverallPausableBehaviourGroup.Create();

				ControllerManager.AddController(new RewiredController());

				LayerManager.Initialize(Constants.GAME_WIDTH, Constants.GAME_HEIGHT, Constants.GAME_ORTOGRAPHIC_SIZE, false);
				LayerManager.Instance.YOffset = 40000;
				LayerManager.Instance.ZOffset = 20000;

				// The first factory builds the default loading view. The second maps an alias to a
				// view and returns null for any alias other than WhiteLoadingView.
				LoadingManager.Initialize(
					() => {
						LoadingView loadingView = PoolManager.Instance.PopWithoutPoolElement<LoadingView>();
						loadingView.Show();
						return loadingView;
					},
					(alias) => {
						if(alias == "WhiteLoadingView") {
							WhiteLoadingView loadingView = PoolManager.Instance.PopWithoutPoolElement<WhiteLoadingView>();
							loadingView.Show();
							return loadingView;
						}
						return null;
					}, Constants.LOADING_FORCED_TIME
					);
				LoadingManagerAdditions.Initialize();

				// The loading screen can be released only when SoundManager reports no pending
				// bank loads.
				LoadingManager.SetCanReleaseLoadingFunc(() => {
					return !SoundManager.IsThereAnyLoadingPending();
				});

				SoundManager.Initialize();
				// If play starts in any scene other than StartScene, every bank loads here at
				// once; in StartScene, bank loading is left to later code.
				if(SceneManager.GetActiveScene().name != "StartScene") {
					SoundManager.LoadAllBanks();
				}

				SocialNetwork.Initialize();
				ItemUnlockCentral.Initialize();
				EnemiesKillsAccounter.Initialize();
				UnharmedLevelFinishAccounter.Initialize();

				string lastVersionPlayed = SaveManager.GetLastVersionPlayed();
				// When the version changes, players with no stored IsLevel_1_3_Beaten value, or a
				// value of 0, get the Fixed touch movement controller. The stored version is
				// updated either way, so this runs once per version change.
				if(lastVersionPlayed != CURRENT_VERSION) {
					if(PersistenceManager.GetInt32("IsLevel_1_3_Beaten", 0) == 0) {
						SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.Fixed);
					}
					SaveManager.SetLastVersionPlayed(CURRENT_VERSION);
				}

				// DontRequireReceiver lets this GameObject have no OnLoadingFinished handler
				// without raising an error.
				SendMessage("OnLoadingFinished", SendMessageOptions.DontRequireReceiver);
			
			}
		}

	}
}
