/*
 * A bossfight level that commemorates the level end when the boss's dying animation finishes. It
 * names Cinematics as the next scene and passes CutsceneType.Final as that scene's parameter.
 */
using peldador.Cydevex.Characters.Bosses;
using UnityEngine;

namespace peldador.Cydevex.LevelManagement {
    public class CydevexBossfightLevel : BossfightLevel {
        protected override void OnFinishedDyingAnimation(BaseBoss boss) {
            CommemorateLevelEnd(HasBeatenThisLevelNow, false);
        }

        protected override string GetNextScene() {
            return "Cinematics";
        }

        protected override object GetNextSceneParameters() {
            return CutsceneType.Final;
        }
    }
}
