/*
 * Loads scenes through a persistent singleton that runs a loading coroutine. The coroutine pauses
 * physics, raises OnBeginLoadingLevel, waits a forced delay, clears UI layers, saves, recharges
 * pools and waits for an optional release condition. It then unloads unused assets and loads the
 * scene asynchronously, raises OnEndLoadingLevel while time is paused, resumes physics and time,
 * closes the loading view and runs the after-load action. The class also builds and parses
 * checkpoint names of the form CHECKPOINT followed by a number.
 */
namespace peldador.Cydevex {
    using static peldador.Cydevex.Persistence.PersistenceBridge;
    using peldador.Cydevex.Views.Loading;
    using peldador.Utils;
    using peldador.Utils.LayerSystem;
    using peldador.Utils.Pause;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class LoadingManager : MonoBehaviour {
        private static LoadingManager _sInstance;
        private static float sForcedDelay;
        private static Func<ILoadingView> sCreateLoadingViewHandler;
        private static Func<string, ILoadingView> sCustomizedCreateLoadingViewHandler;
        private static Func<bool> sCanReleaseLoading;
        private static object _sCustomParameter;

        /// <summary>
        /// Runs on the first use of any static member. It creates the hidden GameObject that hosts
        /// the coroutines and keeps it alive across scene loads.
        /// </summary>
        static LoadingManager() {
            _sInstance = new GameObject(typeof(LoadingManager).Name).AddComponent<LoadingManager>();
            DontDestroyOnLoad(_sInstance.gameObject);
        }

        public delegate void LoadingHandler(string loadingLevelName);

        public static event LoadingHandler OnBeginLoadingLevel;
        public static event LoadingHandler OnEndLoadingLevel;

        /// <summary>
        /// For example, "CHECKPOINT3" gives 3 and true. "CHECKPOINT" and "CHECKPOINTx" give false,
        /// and then checkpointNumber is left unchanged. Because int.TryParse accepts a sign,
        /// "CHECKPOINT-2" gives -2.
        /// </summary>
        public static bool TryGetCheckpointNumber(string checkpointName, ref int checkpointNumber) {
            if (checkpointName.IndexOf("CHECKPOINT") != 0) {
                return false;
            }

            string numberAsString = checkpointName.Remove(0, "CHECKPOINT".Length);

            if (numberAsString.Length == 0) {
                return false;
            }

            int number;

            if (int.TryParse(numberAsString, out number)) {
                checkpointNumber = number;

                return true;
            } else {
                return false;
            }
        }

        public static string GetCheckpointName(int? checkpointNumber) {
            // A null number adds nothing, so the result is just "CHECKPOINT", which
            // TryGetCheckpointNumber rejects. A value of 5 gives "CHECKPOINT5".
            return "CHECKPOINT" + checkpointNumber;
        }

        /// <summary>
        /// Cleared whenever a different scene is loaded; reloading the same scene keeps it.
        /// </summary>
        public static int? Checkpoint { get; set; }
        private static LoadingManager Instance { get { return _sInstance; } }
        public static string LastLoadedScene { get { return SceneManager.GetActiveScene().name; } }
        /// <summary>
        /// Set just before the async load starts, so scripts in the new scene can read it. It keeps
        /// its value until the next load.
        /// </summary>
        public static object CustomParameter { get { return _sCustomParameter; } }

        /// <summary>
        /// Must be called before any load, because both load methods invoke these handlers without
        /// a null check.
        /// </summary>
        public static void Initialize(Func<ILoadingView> createLoadingViewHandler, Func<string, ILoadingView> customizedCreateLoadingViewHandler, float forcedDelay) {
            sCreateLoadingViewHandler = createLoadingViewHandler;
            sCustomizedCreateLoadingViewHandler = customizedCreateLoadingViewHandler;
            sForcedDelay = forcedDelay;
        }

        /// <summary>
        /// An optional gate; while it returns false, the load waits before unloading assets. A null
        /// func means no wait.
        /// </summary>
        public static void SetCanReleaseLoadingFunc(Func<bool> func) {
            sCanReleaseLoading = func;
        }

        public static void LoadAnotherScene(string sceneName, Action afterLoadAction = null, object customParameter = null) {
            ILoadingView loadingView = sCreateLoadingViewHandler();

            LoadAnotherScene(loadingView, sceneName, afterLoadAction, customParameter);
        }

        public static void LoadAnotherSceneWithAlias(
          string loadingSceneAlias,
          string sceneName,
          Action afterLoadAction = null,
          object customParameter = null) {
            ILoadingView loadingView = sCustomizedCreateLoadingViewHandler(loadingSceneAlias);

            LoadAnotherScene(loadingView, sceneName, afterLoadAction, customParameter);
        }

        private static void LoadAnotherScene(ILoadingView loadingView, string sceneName, Action afterLoadAction, object customParameter) {
            // Music stops immediately before the loading coroutine starts.
            SoundManager.StopAllMusic(FMOD.Studio.STOP_MODE.IMMEDIATE);
            SoundManager.StopAllLoopingSounds();

            if (SceneManager.GetActiveScene().name != sceneName) {
                Checkpoint = null;
            }

            // Runs on the persistent instance so the coroutine survives the scene change.
            Instance.StartCoroutine(Instance.LoadScene(sceneName, loadingView, afterLoadAction, customParameter));
        }

        private IEnumerator LoadScene(string sceneName, ILoadingView loadingView, Action afterLoadAction, object customParameter) {
            PhysicsPauseManager.Instance.Pause();

            if (OnBeginLoadingLevel != null) {
                // Raised after physics is paused and before the forced delay, while the old scene
                // is still loaded.
                OnBeginLoadingLevel(sceneName);
            }

            // WaitForSeconds counts scaled time; time scale is not paused until after the load.
            yield return new WaitForSeconds(sForcedDelay);

            LayerManager.Instance.ClearAllLayers();

            // Saving happens after the layers are cleared and before the old scene is unloaded.
            PersistenceManager.Save();

            PoolManager.Instance.RechargePools();

            while (sCanReleaseLoading != null && !sCanReleaseLoading()) {
                yield return null;
            }

            // Destruye los assets que han quedado en RAM.
            AsyncOperation unloadOperation = Resources.UnloadUnusedAssets();

            while (!unloadOperation.isDone) {
                yield return null;
            }

            // Stored after the old scene's assets are unloaded, so code running before this point
            // still sees the previous parameter.
            _sCustomParameter = customParameter;

            AsyncOperation loadOperation = SceneManager.LoadSceneAsync(sceneName);

            while (!loadOperation.isDone) {
                yield return null;
            }

            // Time scale is paused only while OnEndLoadingLevel handlers run. Physics and time
            // scale are then resumed together.
            TimeScalePauseManager.Instance.Pause();

            if (OnEndLoadingLevel != null) {
                OnEndLoadingLevel(sceneName);
            }

            // This second unload is started but not awaited.
            Resources.UnloadUnusedAssets();

            PhysicsPauseManager.Instance.Resume();
            TimeScalePauseManager.Instance.Resume();

            // Waits for the end of the frame so the new scene renders once before the loading view
            // closes.
            yield return new WaitForEndOfFrame();

            loadingView.Close();

            if (afterLoadAction != null) {
                afterLoadAction();
            }

            // The load has already finished, so this yield completes at once.
            yield return loadOperation;
        }
    }
}
