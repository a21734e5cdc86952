/*
 * Sets the sprite sorting order of a list of objects relative to this object's own sprite, spaced
 * by a fixed step in ascending or descending order.
 */
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    public class SortOthersRelatively : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _others;
        [SerializeField]
        private eSortingDirections _sortingDirection = eSortingDirections.Crescent;
        [SerializeField, Range(1, 1000)]   
        private int _step = 1;

        private enum eSortingDirections
        {
            Crescent = 1,
            Decrescent = -1
        }

        public void SortOthers()
        {
            var spriteRenderer = GetComponent<SpriteRenderer>();
            var currentOrder = spriteRenderer.sortingOrder;

            for (int i = 0; i < _others.Length; i++)
            {
                var otherSpriteRenderer = _others[i].GetComponent<SpriteRenderer>();
                // The i-th object gets current + (i+1)·step·direction. With order 5 and step 2,
                // ascending gives 7, 9, 11 and descending gives 3, 1, -1.
                otherSpriteRenderer.sortingOrder = currentOrder + ((i * _step + _step) * (int)_sortingDirection);
            }
        }
    }
}
