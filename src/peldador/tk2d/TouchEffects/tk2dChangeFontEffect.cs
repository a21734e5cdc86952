/*
 * While touched, every tk2dTextMesh on this object and its children uses the selected font, and
 * each switches back to the unselected font when the touch ends.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Utils.LayerSystem;

namespace peldador.tk2d.TouchEffects
{
    public class tk2dChangeFontEffect : ITouchableEffects
    {
        #region Private variables

        /// <summary>
        /// Filled once in Start, so text meshes added later are not affected.
        /// </summary>
        private tk2dTextMesh[] mTextMeshes;

        #endregion

        #region Editable properties

        [SerializeField]
        private tk2dFont _unselectedFont;

        [SerializeField]
        private tk2dFont _selectedFont;

        #endregion


        #region MonoBehaviour lifecycle

        private void Start()
        {
            this.mTextMeshes = this.GetComponentsInChildren<tk2dTextMesh>();
        }

        #endregion


        #region Helper methods

        private void ApplyFont(bool isSelected)
        {
            this.mTextMeshes.ForEach(textMesh => 
            {
                // Commit rebuilds the mesh so the new font shows. Both font fields must be
                // assigned.
                textMesh.font = (isSelected) ? this._selectedFont.data : this._unselectedFont.data;
                textMesh.Commit();
            });
        }

        #endregion


        #region tk2dUIItem callbacks
     
        public override void OnTouchBegan()
        {
            this.ApplyFont(true);
        }

        public override void OnTouchEnded()
        {
            this.ApplyFont(false);
        }
        #endregion
    }
}
