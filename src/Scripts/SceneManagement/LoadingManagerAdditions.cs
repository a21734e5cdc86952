/*
 * Adds level-select loading to LoadingManager. The scene name comes from the last played level
 * saved by SaveManager. Initialize hooks the start of every load so that all pooled elements are
 * pushed back first.
 */
namespace peldador.Cydevex {
    using peldador.Cydevex.LevelManagement;
    using peldador.Utils;
    using System;

    public static class LoadingManagerAdditions {
        public static void Initialize() {
            // Each call adds another subscription, so calling this twice pushes the pool elements
            // twice per load.
            LoadingManager.OnBeginLoadingLevel += OnLoadingManagerBeginLoadingLevel;
        }

        public static void LoadLevelSelectWithAlias(string loadingSceneAlias, Action afterLoadAction = null) {
            // Uses the campaign of the last played level; the alias picks a customized loading
            // view.
            string levelSelectSceneName = LevelNameManager.GetLevelSelectSceneName(SaveManager.GetLastPlayedLevel());

            LoadingManager.LoadAnotherSceneWithAlias(loadingSceneAlias, levelSelectSceneName, afterLoadAction);
        }

        public static void LoadLevelSelect(Action afterLoadAction = null) {
            string levelSelectSceneName = LevelNameManager.GetLevelSelectSceneName(SaveManager.GetLastPlayedLevel());

            LoadingManager.LoadAnotherScene(levelSelectSceneName, afterLoadAction);
        }

        private static void OnLoadingManagerBeginLoadingLevel(string loadingLevelName) {
            // Runs when a load begins, before LoadingManager recharges the pools.
            PoolManager.Instance.PushAllElements();
        }
    }
}
