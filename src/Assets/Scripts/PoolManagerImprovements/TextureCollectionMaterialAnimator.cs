/*
 * Cycles a material's main texture through a texture array, starting at index 0 on Play and
 * wrapping back to the start after the last entry.
 */
using UnityEngine;

namespace peldador.Utils.MaterialImprovements
{
    public class TextureCollectionMaterialAnimator : BaseMaterialAnimator
    {
        [SerializeField]
        private Texture[] _textures;
        private int mActualIndex;

        public Texture[] Textures { get { return _textures; } set { _textures = value; } }

        protected override void StartAnimation()
        {
            mActualIndex = 0;
            SetTexture();
        }

        protected override void UpdateAnimation()
        {
            mActualIndex++;
            // With three textures the index goes 0, 1, 2, 0. The array needs at least one entry,
            // and TargetMaterial must be set before Play.
            if (mActualIndex >= _textures.Length)
            {
                mActualIndex = 0;
            }
            SetTexture();
        }

        private void SetTexture()
        {
            TargetMaterial.mainTexture = _textures[mActualIndex];
        }
    }
}
