/*
 * Adapts a tk2dTextMesh to IColorContainer; color reads and writes go straight to the mesh, with
 * nothing cached.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d
{
    public class TextMeshColorContainer : IColorContainer
    {
        private tk2dTextMesh mTextMesh;

        public TextMeshColorContainer(tk2dTextMesh textMesh)
        {
            this.mTextMesh = textMesh;
        }

        public Color Color
        {
            get { return mTextMesh.color; }
            set { mTextMesh.color = value; }
        }
    }
}
