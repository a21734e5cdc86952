/*
 * Receives the break-finished animation event on the animated object and forwards it by
 * SendMessage to the parent TotemIcon, whose handler is private.
 */
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
    public class TotemIconAnimationBridge : MonoBehaviour
    {
        private TotemIcon mTotemIcon;
        private void Awake()
        {
            this.mTotemIcon = this.GetComponentInParent<TotemIcon>();
        }

        #region Methods called from animation view
        public void OnBrokenAnimationFinished()
        {
            this.mTotemIcon.SendMessage("OnBrokenAnimationFinished");
        }
        #endregion
    }
}
