/*
 * Animates the alpha of a set of tk2d text meshes. Activation stores the given objects as
 * tk2dTextMesh; an object of another type becomes a null entry. Each Lerp blends two float
 * keyframes into alpha and keeps each mesh's RGB.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d.Animations
{
    public class Tk2dTextAlphaAnimation : AbstractCodeAnimation
    {
        private tk2dTextMesh[] mTextMeshes;

        public Tk2dTextAlphaAnimation(float[] keyTimes, System.ValueType[] keyValues, System.ValueType initialValue, bool loop) : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(System.ValueType fromValue, System.ValueType toValue, float normalizedTime)
        {
            float alpha = Mathf.Lerp((float)fromValue, (float)toValue, normalizedTime);
            // A NaN result skips the write, so the meshes keep their alpha. The clamped lerp keeps
            // values between the two keyframes.
            if (!float.IsNaN(alpha))
            {
                mTextMeshes.ForEach(textMesh => textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha));
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            mTextMeshes = objs.Select(obj => obj as tk2dTextMesh).ToArray();
        }
    }
}
