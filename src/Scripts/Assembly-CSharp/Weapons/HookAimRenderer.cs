/*
 * Draws the hook aiming line on the horizontal plane and marks what it would hit. UpdateTrajectory
 * runs two collision tests along the same direction: one against hookable colliders from the start
 * point, and one against aim colliders, triggers included, from an origin moved down to ground
 * height. It keeps the nearer hit and sorts it into a target, a block or nothing. A target's
 * HookHighlighter is applied, and the previous one is restored. The line's texture is stretched to
 * the line's length, and an ending sprite is shown unless a target was found. Awake must run
 * before UpdateTrajectory or Enabled, since both use the components it caches.
 */
namespace peldador.Cydevex.Weapons {
    using peldador.Utils;
    using peldador.Cydevex.Collisions;
    using peldador.Utils.MaterialImprovements;
    using peldador.Cydevex.Effects;
    using peldador.Cydevex.Weapons;
    using peldador.Cydevex.AreaManagement;

    using UnityEngine;

    [DisallowMultipleComponent]
    [RequireComponent(typeof(LineRenderer))]
    public class HookAimRenderer : MonoBehaviour {

        private const int   NUMBER_OF_POINTS  = 2;
        private const float GROUND_OFFSET     = 0.5f;
        private const float SIZE_FACTOR       = 25f;

        [SerializeField] private Sprite _blankSprite;
        [SerializeField] private Sprite _blockSprite;

        private LineRenderer mLineRenderer;
        private TextureCollectionMaterialAnimator mAnimator;
        private HookHighlighter mCurrentHighlighter;

        private SpriteRenderer mEndingSprite;

        /// <summary>
        /// Outcome of one UpdateTrajectory call: FoundNothing shows the blank ending sprite,
        /// FoundTarget hides it, and Block shows the block sprite.
        /// </summary>
        private enum AimCollisionTestResultType {
            FoundNothing,
            FoundTarget,
            Block
        }

        /// <summary>
        /// The setter acts only on a real change, so setting the same value again neither restarts
        /// the animator nor drops the highlight. Hiding restores any highlighted target.
        /// </summary>
        public bool Enabled {
            get { return gameObject.activeSelf; }
            set {
                if (Enabled != value) {
                    gameObject.SetActive(value);
                    if (value) {
                        if (mAnimator != null) {
                            mAnimator.Play();
                        }    
                    }
                    else {
                        if (mAnimator != null) {
                            mAnimator.Stop();
                        }

                        RemoveCurrentHighlighter();                        
                    }
                }
            }            
        }

        private void Awake() {
            mLineRenderer = GetComponent<LineRenderer>();
            mAnimator = GetComponent<TextureCollectionMaterialAnimator>();
            // The animator drives the line renderer's own material instance, the same one whose
            // texture scale UpdateTrajectory later changes.
            mAnimator.TargetMaterial = mLineRenderer.material;

            // The first SpriteRenderer in the children marks where the line ends.
            mEndingSprite = GetComponentInChildren<SpriteRenderer>();
        }

        /// <summary>
        /// Restores the highlighted object and forgets it, so a later call does nothing until a new
        /// target is highlighted.
        /// </summary>
        private void RemoveCurrentHighlighter() {
            if (mCurrentHighlighter != null) {
                mCurrentHighlighter.Restore();
                mCurrentHighlighter = null;    
            }    
        }

        public void UpdateTrajectory(Vector3 start, Vector3 end) {
            mLineRenderer.SetVertexCount(NUMBER_OF_POINTS);

            Vector3 positionDiff = (end - start).RemoveY();
            Vector3 normalizedDirection = positionDiff.NormalizedIgnoringY();

            Vector3 finalPoint = end;
            // The tests are limited to this range, so with no hit the line runs to the full end
            // point.
            float range = positionDiff.magnitude;

            Area currentArea = AreaManager.Instance.CurrentArea;

            HookHighlighter newHighlighter = null;

            CollisionTestResult collisionTestResult = CollisionTester.TestCollisionWithLayer(start, normalizedDirection, range, Constants.HOOKABLE_LAYER, new Bounds(), currentArea);
            // Moves the origin down to GROUND_OFFSET height and forward in z by the same amount.
            // For example, start (2, 3, 4) gives (2, 0.5, 6.5).
            Vector3 aimCollisionTestOriginPosition = start + new Vector3(0f, -start.y + GROUND_OFFSET, start.y - GROUND_OFFSET);
            CollisionTestResult aimCollisionTestResult = CollisionTester.TestCollisionWithLayer(aimCollisionTestOriginPosition, normalizedDirection, range, Constants.AIM_LAYER, QueryTriggerInteraction.Collide, new Bounds(), currentArea);

            CollisionTestResult? result = null;

            // && binds tighter than ||, so this reads as "both hit and the hookable hit is no
            // farther, or only the hookable test hit". On equal distances the hookable hit wins.
            if(collisionTestResult.Hit && aimCollisionTestResult.Hit && collisionTestResult.Distance <= aimCollisionTestResult.Distance || 
               collisionTestResult.Hit && !aimCollisionTestResult.Hit) {

                result = collisionTestResult;
                finalPoint = new Vector3(collisionTestResult.Point.x, finalPoint.y, collisionTestResult.Point.z);

            } else if (collisionTestResult.Hit && aimCollisionTestResult.Hit && aimCollisionTestResult.Distance < collisionTestResult.Distance ||
                       aimCollisionTestResult.Hit && !collisionTestResult.Hit) {

                result = aimCollisionTestResult;
                // Subtracting start.y and adding GROUND_OFFSET undoes the z shift of the lowered
                // origin. With start.y 3, an aim hit at z 10.5 gives z 8. The y value stays at
                // end.y.
                finalPoint = new Vector3(aimCollisionTestResult.Point.x, finalPoint.y, aimCollisionTestResult.Point.z - start.y + GROUND_OFFSET);
            }

            AimCollisionTestResultType aimCollisionTestResultType = AimCollisionTestResultType.FoundNothing;

            if(result != null) {

                HookHighlighter highlighter = null;

                // A hit with no collider counts as a block.
                if(result.Value.Collider != null) {

                    highlighter = result.Value.Collider.GetComponentInAllLevels<HookHighlighter>();
                    HookEvaluator hookEvaluator = result.Value.Collider.GetComponentInAllLevels<HookEvaluator>();

                    // A target needs a HookHighlighter, and its HookEvaluator, if one exists, must
                    // accept when its predicate is invoked. A collider with a highlighter but a
                    // rejecting evaluator blocks the line.
                    if(highlighter != null && (hookEvaluator == null || hookEvaluator.AcceptsHookEvaluator())) {
                        aimCollisionTestResultType = AimCollisionTestResultType.FoundTarget;
                        newHighlighter = highlighter;
                    } else {
                        aimCollisionTestResultType = AimCollisionTestResultType.Block;
                    }

                } else {

                    aimCollisionTestResultType = AimCollisionTestResultType.Block;    
                }
            }            

            // If the same highlighter is still aimed at, it is left alone and not applied again.
            // If a different one is aimed at, the old one is restored before the new one is
            // applied.
            if(newHighlighter == null) {
                RemoveCurrentHighlighter();
            }
            else if(newHighlighter != mCurrentHighlighter) {

                if(mCurrentHighlighter != null)
                    mCurrentHighlighter.Restore();

                newHighlighter.Apply();
                mCurrentHighlighter = newHighlighter;
            }

            mLineRenderer.SetPositions(new[]{start, finalPoint});
            Vector3 distance = (finalPoint - start);

            float value = distance.magnitude;
            // The texture repeats once every SIZE_FACTOR units, so a line of length 50 tiles it
            // twice. The y scale is kept.
            mLineRenderer.material.mainTextureScale = new Vector2(value / SIZE_FACTOR, mLineRenderer.material.mainTextureScale.y);

            if(aimCollisionTestResultType == AimCollisionTestResultType.FoundTarget) {
                mEndingSprite.gameObject.SetActive(false);
            }
            else {
                mEndingSprite.gameObject.SetActive(true);
                mEndingSprite.transform.position = finalPoint;
                mEndingSprite.sprite = aimCollisionTestResultType == AimCollisionTestResultType.Block ? _blockSprite : _blankSprite;
            }
        }

        /// <summary>
        /// Hides the line only; the highlight and ending sprite keep their state.
        /// </summary>
        public void Clear() {
            mLineRenderer.SetVertexCount(0);            
        }
    }
}
