/*
 * Sorts its renderer by z once at Start, and keeps OrderInLayerSorter.Sort from treating a
 * renderer tilted about 90 degrees as horizontal.
 */
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    public class ForceVerticalSorting : MonoBehaviour
    {
        private void Start()
        {
            OrderInLayerSorter.Instance.SortVertical(GetComponent<Renderer>());
        }
    }
}
