// The Unity player's part: opens the first scene ("StartScene", the object holding StartScript and StartSceneScript),
// runs the frame loop until the scene change it starts has finished (or a frame limit), and prints the log (with each
// scene change, which the engine logs as "[scene] name").
using System;
using peldador.Cydevex;
using peldador.Cydevex.Views.Loading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {
	const int FRAME_LIMIT = 60 * 60;

	public static int Main() {
		EngineLoop.Log += Console.WriteLine;

		SceneManager.SetActiveSceneName("StartScene");
		var startScene = new GameObject("StartScene");
		startScene.SetActive(false);
		startScene.AddComponent<StartScript>();
		startScene.AddComponent<StartSceneScript>();
		startScene.SetActive(true);

		bool loadingViewShown = false;
		bool finished = EngineLoop.RunUntil(() => {
			bool loading = UnityEngine.Object.FindObjectOfType<LoadingView>() != null;
			if (loading && !loadingViewShown) Console.WriteLine("[view] LoadingView shown");
			loadingViewShown |= loading;
			return loadingViewShown && !loading && SceneManager.GetActiveScene().name != "StartScene";
		}, FRAME_LIMIT);

		Console.WriteLine(finished ? "[end] in scene " + SceneManager.GetActiveScene().name + " after " + Time.frameCount + " frames"
			: "[end] frame limit reached in scene " + SceneManager.GetActiveScene().name);
		foreach (Exception e in EngineLoop.Exceptions) Console.WriteLine("[exception] " + e);
		return finished && EngineLoop.Exceptions.Count == 0 ? 0 : 1;
	}
}
