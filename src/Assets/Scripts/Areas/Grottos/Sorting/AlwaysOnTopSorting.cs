/*
 * Sets its renderer's sortingOrder to 32767 (short.MaxValue) once at Start. OrderInLayerSorter
 * also looks for this component when it sorts.
 */
using peldador.Cydevex.Sorting;
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    public class AlwaysOnTopSorting : MonoBehaviour
    {
        private void Start()
        {
            OrderInLayerSorter.SortAlwaysOnTop(GetComponent<Renderer>());
        }
    }
}
