/*
 * Receives the MovingBegin animation event on the animated object and forwards it by SendMessage
 * to the parent Whale, whose handler is private.
 */
using peldador.Cydevex.Views.LevelSelect;
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
    public class WhaleAnimationBridge : MonoBehaviour
    {
        private Whale mWhale;
        private void Awake()
        {
            this.mWhale = this.GetComponentInParent<Whale>();
        }

        #region Methods called from animation view
        public void OnShouldBeginMoving()
        {
            this.mWhale.SendMessage("OnShouldBeginMoving");
        }
        #endregion
    }
}
