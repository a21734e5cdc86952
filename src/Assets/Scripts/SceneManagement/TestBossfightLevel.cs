/*
 * A test level with a boss set in the inspector. After the intro view closes, it sets every
 * Animator under the boss to speed 1 and starts the fight. It unlocks no next level, and its
 * dying-animation handler does nothing.
 */
using UnityEngine;
using peldador.Cydevex.Characters.Bosses;

namespace peldador.Cydevex.LevelManagement {
    public class TestBossfightLevel : Level {
        [SerializeField]
        private BaseBoss _boss;

        protected override void Start() {
            base.Start();

            // The boss field must be assigned in the inspector, or this subscription throws.
            _boss.FinishedDyingAnimation += OnFinishedDyingAnimation;
        }

        protected override void OnLevelIntroViewClosed(Views.LayerSystemViews.LevelIntroView levelIntroView) {
            base.OnLevelIntroViewClosed(levelIntroView);

            foreach(Animator animator in _boss.GetComponentsInChildren<Animator>()) {
                // Restores normal playback speed on each Animator under the boss before the fight
                // starts.
                animator.speed = 1;
            }

            _boss.StartFight();
        }
        
        private void OnFinishedDyingAnimation(BaseBoss boss) {

        }

        protected override LevelIdentification GetNextLevelToUnlock() {
            return null;
        }
    }
}
