/*
 * Component every pooled object carries: it remembers its starting transform and raises
 * PoolElementActionFinished when its user is done, which a pool listens to while the element is
 * handed out.
 */
using UnityEngine;

namespace peldador.Utils
{
    public class PoolElement : MonoBehaviour
    {
        #region members

        public delegate void PoolElementHandler(PoolElement element);
        public event PoolElementHandler PoolElementActionFinished;

	    private Vector3 mOriginalPosition;
	    private Quaternion mOriginalRotation;
	    private Vector3 mOriginalScale;

        /// <summary>
        /// Only PushAll reads this; an element set to false is skipped by PushAll but can still
        /// return through OnPoolElementActionFinished.
        /// </summary>
        private bool _mCanBePushed = true;
       
        #endregion

        #region properties

        public bool CanBePushed
        {
            get { return _mCanBePushed; }
            set { _mCanBePushed = value; }
        }

        #endregion

        #region MonoBehaviours

        void Awake()
        {
            // Position is captured in world space while rotation and scale are local, and the same
            // spaces are used on restore.
            mOriginalPosition = transform.position;
            mOriginalRotation = transform.localRotation;
            mOriginalScale = transform.localScale;
        }

        #endregion

        #region methods

        public void RestoreOriginalSettings()
        {
            transform.position = mOriginalPosition;
            transform.localRotation = mOriginalRotation;
            transform.localScale = mOriginalScale;
        }

        public void OnPoolElementActionFinished()
        {
            if (PoolElementActionFinished != null) PoolElementActionFinished(this);
        }

        #endregion
    }
}
