/*
 * Adapts a tk2dTextMesh to ITextMesh by forwarding text, scale, maximum character count and bounds
 * estimates to it.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d
{
    public class Tk2dTextMeshContainer : ITextMesh
    {
        private tk2dTextMesh mTextMesh;

        public Tk2dTextMeshContainer(tk2dTextMesh textMesh)
        {
            this.mTextMesh = textMesh;
        }

        public string Text
        {
            get { return mTextMesh.text; }
            // Setting the text also calls Commit so the mesh takes the new text at once. The Scale
            // and MaxChars setters do not commit.
            set { mTextMesh.text = value; mTextMesh.Commit(); }
        }

        public Vector3 Scale
        {
            get { return mTextMesh.scale; }
            set { mTextMesh.scale = value; }
        }

        public int MaxChars
        {
            get { return mTextMesh.maxChars; }
            set { mTextMesh.maxChars = value; }
        }

        public Bounds GetEstimatedMeshBoundsForString(string text)
        {
            return mTextMesh.GetEstimatedMeshBoundsForString(text);
        }
    }
}
