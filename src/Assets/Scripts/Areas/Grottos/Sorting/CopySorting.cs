/*
 * Copies ToCopyRenderer's current sortingOrder onto this object's SpriteRenderer.
 * OrderInLayerSorter.Sort calls it last, after all other sorting, so the copied value is final.
 */
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    public class CopySorting : MonoBehaviour
    {
        [SerializeField]
        public SpriteRenderer ToCopyRenderer;

        public void CopySortNow()
        {
            GetComponent<SpriteRenderer>().sortingOrder = ToCopyRenderer.sortingOrder;
        }
    }
}
