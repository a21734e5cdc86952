/*
 * Records the active flag, local position, Euler rotation and scale of each transform that
 * GetChildrenRecursively yields under an Animator, and the sprite, colour and flip flags of any
 * SpriteRenderer on those transforms, all at construction time. Recover writes those saved values
 * back and then rebinds the Animator, so the recorded look can be reapplied as often as needed
 * after animation or gameplay has changed the hierarchy.
 */
using UnityEngine;
using peldador.Utils;
using System.Collections.Generic;

namespace peldador.Cydevex.Snapshots
{
    public class RestoreObjectStatesModule : ISnapshotModule
    {
        /// <summary>
        /// Keyed by transform, so a transform yielded twice overwrites its earlier entry instead of
        /// being recorded twice.
        /// </summary>
        private Dictionary<Transform, TransformState> mObjectAndStates = new Dictionary<Transform, TransformState>();
        private Dictionary<SpriteRenderer, SpriteRendererState> mSpriteRendererAndStates = new Dictionary<SpriteRenderer, SpriteRendererState>();
        private Animator mAnimator;
        
        public RestoreObjectStatesModule(Animator animator)
        {
            mAnimator = animator;
            
            // Only objects present at this moment are recorded; children added after construction
            // are never restored.
            foreach (var lRoleChild in animator.transform.GetChildrenRecursively())
            {
                mObjectAndStates[lRoleChild] = new TransformState
                {
                    WasActive = lRoleChild.gameObject.activeSelf,
                    LocalPosition = lRoleChild.transform.localPosition,
                    LocalRotation = lRoleChild.transform.localEulerAngles,
                    LocalScale = lRoleChild.transform.localScale
                };
                
                // Renderers are looked up only on these same transforms, so a child without a
                // SpriteRenderer simply has no entry in the second dictionary.
                var lRoleChildSpriteRenderer = lRoleChild.GetComponent<SpriteRenderer>();
                if(lRoleChildSpriteRenderer != null)
                {
                    mSpriteRendererAndStates[lRoleChildSpriteRenderer] = new SpriteRendererState
                    {
                        Color = lRoleChildSpriteRenderer.color,
                        FlipX = lRoleChildSpriteRenderer.flipX,
                        FlipY = lRoleChildSpriteRenderer.flipY,
                        Sprite = lRoleChildSpriteRenderer.sprite
                    };
                }
            }
        }
        
        public void Recover()
        {
            foreach (var transform in mObjectAndStates.Keys)
            {
                var lChildState = mObjectAndStates[transform];
                
                transform.gameObject.SetActive(lChildState.WasActive);
                transform.transform.localPosition = lChildState.LocalPosition;
                // Rotation goes back through localEulerAngles, not a quaternion; for example, a
                // stored (0, 0, 90) is written back as those same angles.
                transform.transform.localEulerAngles = lChildState.LocalRotation;
                transform.transform.localScale = lChildState.LocalScale;
            }

            foreach (var lSpriteRenderer in mSpriteRendererAndStates.Keys)
            {
                var lSpriteRendererState = mSpriteRendererAndStates[lSpriteRenderer];

                lSpriteRenderer.color = lSpriteRendererState.Color;
                lSpriteRenderer.flipX = lSpriteRendererState.FlipX;
                lSpriteRenderer.flipY = lSpriteRendererState.FlipY;
                lSpriteRenderer.sprite = lSpriteRendererState.Sprite;
            }
            
            // Rebind runs only after every property has been written, so the Animator binds to the
            // restored hierarchy rather than to the state before Recover.
            mAnimator.Rebind();
        }
        
        private class TransformState
        {
            public bool WasActive { get; set; }
            public Vector3 LocalPosition { get; set; }
            public Vector3 LocalRotation  { get; set; }
            public Vector3 LocalScale  { get; set; }
        }

        private class SpriteRendererState
        {
            public Sprite Sprite { get; set; }
            public Color Color { get; set; }
            public bool FlipX { get; set; }
            public bool FlipY { get; set; }
        }
    }
}
