/*
 * Fades the alpha of a set of colour containers supplied by a subclass over _time seconds. When
 * adding, each container fades in from transparent to the alpha it held at Init. When removing, it
 * fades out from that alpha to transparent. CustomInit captures the current colours and builds
 * start and end colours, CustomUpdate advances a timer and lerps between them, and Reset writes
 * the captured colours back.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public abstract class BaseLayerSliceEffectFade : LayerSliceEffect
    {
        private float mElapsedTime;

        private IColorContainer[] mColorContainers;
        private Color[] mInitialColors;
        private Color[] mFinalColors;

        /// <summary>
        /// Both snapshot arrays hold identical copies of each container's colour at Init, and only
        /// the alpha of the derived start and end colours differs.
        /// </summary>
        private Color[] mOriginalInitialColors;
        private Color[] mOriginalFinalColors;

        [SerializeField] private float _time;

        /// <summary>
        /// Restores each container to the colour captured by the last CustomInit; the arrays are
        /// created there, so CustomInit must have run first.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < mColorContainers.Length; ++i)
            {
                mColorContainers[i].Color = mOriginalInitialColors[i];
            }
        }

        protected override void CustomInit(bool removing)
        {
            // Containers are fetched again and their current colours captured on every Init, so
            // the array lengths always match the current set.
            mColorContainers = this.GetColorContainers();       

            mInitialColors = new Color[mColorContainers.Length];
            mFinalColors = new Color[mColorContainers.Length];

            mOriginalInitialColors = new Color[mColorContainers.Length];
            mOriginalFinalColors = new Color[mColorContainers.Length];

            for (int i = 0; i < mColorContainers.Length; ++i)
            {
                mOriginalInitialColors[i] = 
                    new Color(mColorContainers[i].Color.r, 
                              mColorContainers[i].Color.g, 
                              mColorContainers[i].Color.b,            
                              mColorContainers[i].Color.a);

                mOriginalFinalColors[i] = 
                    new Color(mColorContainers[i].Color.r, 
                              mColorContainers[i].Color.g, 
                              mColorContainers[i].Color.b,            
                              mColorContainers[i].Color.a);
            }

            mElapsedTime = 0.0f;

            // The multiplier picks the direction. Removing gives 1, so the start keeps the
            // captured alpha and the end gets 0 (0.8 fades to 0). Adding gives 0, so the start is
            // transparent and the end restores 0.8.
            float multiplier = removing ? 1.0f : 0.0f;

            for (int i = 0; i < mColorContainers.Length; ++i)
            {
                mInitialColors[i] = 
                    new Color(mOriginalInitialColors[i].r, 
                              mOriginalInitialColors[i].g, 
                              mOriginalInitialColors[i].b, 
                              mOriginalInitialColors[i].a * multiplier);

                mFinalColors[i] = 
                    new Color(mOriginalFinalColors[i].r, 
                              mOriginalFinalColors[i].g, 
                              mOriginalFinalColors[i].b, 
                              mOriginalFinalColors[i].a * (1.0f - multiplier));
            }

            // Applies the start colours at once, so an added slice stays transparent while its
            // begin delay runs.
            this.SetColors(0.0f);
        }

        protected override bool CustomUpdate(float deltaTime)
        {
            mElapsedTime += deltaTime;

            // Clamps the last frame to the exact end colour; a _time of zero finishes on the first
            // update.
            if (mElapsedTime >= _time)
            {
                this.SetColors(1.0f);

                return true;
            }

            // Example: with _time 0.5 and 0.2 seconds elapsed this is 0.4, so each colour is 40%
            // of the way from start to end.
            float normalizedElapsedTime = mElapsedTime / _time;        

            this.SetColors(normalizedElapsedTime);

            return false;
        }

        private void SetColors(float normalizedElapsedTime)
        {
            for (int i = 0; i < mColorContainers.Length; ++i)
            {
                mColorContainers[i].Color = Color.Lerp(mInitialColors[i], mFinalColors[i], normalizedElapsedTime);
            }
        }

        /// <summary>
        /// Returns the objects whose Color is faded; it is called on each Init.
        /// </summary>
        protected abstract IColorContainer[] GetColorContainers();
    }
}
