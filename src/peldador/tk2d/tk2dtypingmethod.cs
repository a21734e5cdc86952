/*
 * Implements ITypingMethod for a tk2dTextMesh, either appending one character at a time or
 * replacing the whole text.
 */
using System;
using UnityEngine;
using peldador.Utils;
using peldador.Utils.Typing;

namespace peldador.tk2d
{
    public class tk2dTypingMethod : ITypingMethod
    {
        private tk2dTextMesh mTextMesh;

        public tk2dTypingMethod(tk2dTextMesh textMesh)
        {
            this.mTextMesh = textMesh;
        }

        public void Type(char charToType)
        {
            // Each call builds a new string, so typing n characters copies the text n times.
            mTextMesh.text += charToType.ToString();
            mTextMesh.color = mTextMesh.color;
        }

        public void TypeAllString(string stringToType)
        {
            mTextMesh.text = stringToType;
            mTextMesh.color = mTextMesh.color;
        }
    }
}
