/*
 * Gives the SpriteRenderers of _gameObjects consecutive sorting orders in array order, starting at
 * _initialValue and moving by _step in _sortingDirection. For example, 10 with step 5 Decrescent
 * gives 10, 5, 0, -5. ChangeInitialValue reruns the assignment. OrderInLayerSorter.Sort skips root
 * objects that carry this component.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    public class ManualSorting : MonoBehaviour
    {
        private enum eSortingDirections
        {
            Crescent = 1,
            Decrescent = -1
        }

        [SerializeField]
        private short _initialValue;

        [SerializeField]
        private eSortingDirections _sortingDirection = eSortingDirections.Crescent;

        [SerializeField, Range(1, 1000)]
        private int _step = 1;

        [SerializeField]
        private GameObject[] _gameObjects;

        private void Start()
        {
            Sort();
        }

        private void Sort()
        {
            int nextValue = _initialValue;

            _gameObjects.Select(gameObj => gameObj.GetComponent<SpriteRenderer>()).ForEach(delegate(SpriteRenderer renderer)
                {
                    renderer.sortingOrder = nextValue;
                    nextValue += _step * (int)_sortingDirection;
                });
        }

        public void ChangeInitialValue(short newValue)
        {
            _initialValue = newValue;

            Sort();
        }
    }
}
