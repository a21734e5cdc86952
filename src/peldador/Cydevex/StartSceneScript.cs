/*
 * Handles the OnLoadingFinished message, such as the one StartScript sends to its own GameObject.
 * It loads the level-select sound bank, then opens the intro cinematic if it has not been seen
 * yet, and the main menu otherwise.
 */
using UnityEngine;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.Views;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Cydevex.GamingSocialNetwork;
using peldador.Utils.Pause;
using peldador.Cydevex.Inventory;

namespace peldador.Cydevex {
	public class StartSceneScript : MonoBehaviour {
		void OnLoadingFinished () {
			SoundManager.LoadBank(SoundManager.eBankIDs.LevelSelect);

			if (!SaveManager.GetHasAlreadySeenIntroCinematic()) {
				
				// On the cinematic path the shared gameplay bank loads in the scene-load callback.
				// On the menu path that bank loads right away, and the three chapter banks load in
				// the callback.
				LoadingManager.LoadAnotherScene("Cinematics", () => {
					SoundManager.LoadBank(SoundManager.eBankIDs.SharedGameplay);
				},
				CutsceneType.Intro
				);
			}
			else {
				SoundManager.LoadBank(SoundManager.eBankIDs.SharedGameplay);


						LoadingManager.LoadAnotherScene("MainMenu", () => {
							SoundManager.LoadBank(SoundManager.eBankIDs.Chapter1);
							SoundManager.LoadBank(SoundManager.eBankIDs.Chapter2);
							SoundManager.LoadBank(SoundManager.eBankIDs.Chapter3);
						});
				
			}
		}
	}
}
