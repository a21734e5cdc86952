/*
 * Relays calls made on this child object to the MainCharacter found on it or above it in the
 * hierarchy, which is resolved once in Awake. Each public method forwards to one MainCharacter
 * method and adds no logic of its own; OnDeath maps to OnDeathAnimationFinished.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters {
    public class MainCharacterAnimationBridge : MonoBehaviour {

        #region Private attributes

        private MainCharacter mMainCharacter;

        #endregion

        #region MonoBehaviour callbacks

        private void Awake() {
            // GetComponentInParent also checks this object itself. If no MainCharacter is found,
            // the field stays null and every forwarding method throws.
            this.mMainCharacter = this.GetComponentInParent<MainCharacter>();
        }

        #endregion

        #region Public methods

        public void OnStepTook()
        {
            this.mMainCharacter.OnStepTook();
        }

        public void OnDeath()
        {
            this.mMainCharacter.OnDeathAnimationFinished();
        }

        public void SetIdleParts()
        {
            this.mMainCharacter.SetIdleParts();
        }

        public void SetWalkParts()
        {
            this.mMainCharacter.SetWalkParts();
        }

        public void SetRunParts()
        {
            this.mMainCharacter.SetRunParts();
        }

        public void SetRunBackParts()
        {
            this.mMainCharacter.SetRunBackParts();
        }

        #endregion
    }
}
