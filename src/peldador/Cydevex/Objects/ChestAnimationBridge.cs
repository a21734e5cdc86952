/*
 * Forwards animation events raised on this object to the Chest above it. SendMessage is used
 * because it can reach the Chest's private handlers.
 */
using UnityEngine;

namespace peldador.Cydevex.Objects
{
    public class ChestAnimationBridge : MonoBehaviour
    {
        #region Fields

        private Chest mChest;

        #endregion Fields

        #region Methods

        private void Awake()
        {
            this.mChest = GetComponentInParent<Chest>();
        }

        public void OnOpeningAnimationEnded()
        {
            this.mChest.SendMessage("OnOpeningAnimationEnded");
        }

        public void OnGlowStarted()
        {
            this.mChest.SendMessage("OnGlowStarted");
        }

        #endregion Methods
    }
}
