/*
 * Sorts its renderer by y position through OrderInLayerSorter.Instance at Start. SortHorizontal
 * can be called again after the object moves.
 */
using peldador.Cydevex.Sorting;
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    public class ForceHorizontalSorting : MonoBehaviour
    {
        private void Start()
        {
            SortHorizontal();
        }

        public void SortHorizontal()
        {
            OrderInLayerSorter.Instance.SortHorizontal(GetComponent<Renderer>());
        }
    }
}
