using peldador.Cydevex.Sorting;
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    // Set the renderer's order in layer in LateUpdate forcibly. Useful when to point to specific sorting orders.
    public class ActivatableLateFixedSorter : MonoBehaviour
    {
        [SerializeField]
        private int _orderInLayer = 32000;

        public bool Active
        {
            get;

            set;
        }

        private Renderer mRenderer;

        private void Awake()
        {
            mRenderer = GetComponent<Renderer>();
        }

        /// <summary>
        /// LateUpdate runs after every Update, so while Active this overrides orders set by
        /// per-frame sorters such as DynamicLayerSorter.
        /// </summary>
        private void LateUpdate()
        {
            if (Active)
            {
                mRenderer.sortingOrder = _orderInLayer;
            }
        }
    }
}
