/*
 * Switches a tk2d sprite to one sprite name while touched and back to another when the touch ends.
 */
using System;
using UnityEngine;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using tk2dGen = peldador.Utils;

namespace peldador.tk2d.TouchEffects
{
    using tk2dNameReference = System.String;

    public class tk2dChangeSpriteEffect : ITouchableEffects
    {
        #region Editable properties

        [SerializeField]
        private tk2dBaseSprite _sprite;

        /// <summary>
        /// SetSprite looks these names up in the sprite's current collection.
        /// </summary>
        [SerializeField]
        private tk2dNameReference _deselectedSpriteName;
        [SerializeField]
        private tk2dNameReference _selectedSpriteName;

        #endregion


        #region Helper methods

        private void SetSprite (tk2dNameReference spriteName)
        {
            this._sprite.SetSprite(spriteName);
        }

        #endregion


        #region tk2dUIItem callbacks

        public override void OnTouchBegan()
        {
            this.SetSprite(this._selectedSpriteName);
        }

        public override void OnTouchEnded()
        {
            this.SetSprite(this._deselectedSpriteName);
        }
        #endregion
    }
}
