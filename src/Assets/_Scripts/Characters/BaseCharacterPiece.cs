/*
 * Holds a piece's facing direction and calls OnDirectionSet only when a different value is
 * assigned, before storing it, so overrides still see the previous value.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters
{
    public abstract class BaseCharacterPiece : MonoBehaviour
    {
        #region Fields
        private Direction? _mDirection;
        #endregion

        #region Properties
        public Direction CurrentDirection
        {
            get
            {
                // Throws if read before any assignment, since the nullable starts empty.
                return _mDirection.Value;
            }
            set
            {
                if (_mDirection != value)
                {
                    this.OnDirectionSet(value);
                    _mDirection = value;
                }
            }
        }
        #endregion

        #region Methods
        protected abstract void OnDirectionSet(Direction direction);
        #endregion
    }
}
