/*
 * Tracks one character's use of an anchor through three steps. Use stores the character and raises
 * Used. OnArrived marks arrival, disables the box collider and raises Arrived. After arrival,
 * Update checks each frame whether the character's collider still overlaps the anchor's stored
 * bounds; once it does not, Update re-enables the collider, raises Leaved and forgets the
 * character. Awake also looks for a MovingPlatform on the grandparent transform.
 */
using peldador.Cydevex.Characters;
using peldador.Cydevex.Traps;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Objects {
    public class Anchor : MonoBehaviour {
        /// <summary>
        /// Handlers receive the anchor and the character stored by Use, which is null if Use was
        /// never called.
        /// </summary>
        public delegate void AnchorWithCharacterHandler(Anchor anchor, Character character);

        public event AnchorWithCharacterHandler Used;
        public event AnchorWithCharacterHandler Arrived;
        public event AnchorWithCharacterHandler Leaved;

        private BoxCollider mBoxCollider;
        /// <summary>
        /// The offset and size are captured once in Awake so Update can rebuild the bounds while
        /// the collider is disabled, because Unity reports empty bounds for a disabled collider.
        /// </summary>
        private Vector3 mColliderCenterOffset;
        private Vector3 mColliderSize;
        private Character mCharacterUsing;

        /// <summary>
        /// Gates the exit check in Update, so a character that calls Use but never arrives never
        /// triggers Leaved.
        /// </summary>
        private bool mWasCharacterArrived;

        private bool Enabled { get { return mBoxCollider.enabled; } set { mBoxCollider.enabled = value; } }

        public MovingPlatform MovingPlatformParent { get; private set; }

        public Vector3 CenterPosition {
            get {
                Vector3 colliderCenter = transform.position;

                return colliderCenter;
            }
        }

        private void Awake() {
            mBoxCollider = GetComponent<BoxCollider>();

            Bounds colliderBounds = mBoxCollider.bounds;
            mColliderCenterOffset = colliderBounds.center - transform.position;
            mColliderSize = colliderBounds.size;

            // Reads transform.parent without a null check, so the anchor must have a parent; only
            // the grandparent is searched for a MovingPlatform.
            MovingPlatformParent = transform.parent.transform.parent == null ? null : transform.parent.transform.parent.GetComponent<MovingPlatform>();
        }

        private void Update() {
            if (mCharacterUsing != null && mWasCharacterArrived) {
                Bounds playerBounds = mCharacterUsing.SceneColliderContainer.Collider.bounds;
                Bounds thisBounds = new Bounds(transform.position + mColliderCenterOffset, mColliderSize);

                // Leaved is raised before mCharacterUsing is cleared so that handlers still
                // receive the character that left.
                if (!playerBounds.IntersectsXAndZOnly(thisBounds)) {
                    mWasCharacterArrived = false;
                    Enabled = true;

                    if (Leaved != null) {
                        Leaved(this, mCharacterUsing);
                    }

                    mCharacterUsing = null;
                }
            }
        }

        //Anchor hasta que no empiece el recorrido do anchoring el jugador tiene control de movimiento,
        //Cuando realmente lo pilla empieza el court al destino.
        public void Use(Character character) {
            mCharacterUsing = character;

            if (Used != null) {
                Used(this, mCharacterUsing);
            }
        }

        public void OnArrived() {
            // The collider stays disabled until Update sees the character leave.
            mWasCharacterArrived = true;
            Enabled = false;

            if (Arrived != null) {
                Arrived(this, mCharacterUsing);
            }
        }
    }
}
