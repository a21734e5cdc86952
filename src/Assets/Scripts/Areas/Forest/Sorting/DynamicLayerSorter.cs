/*
 * Sorts every renderer below this object, including inactive ones. Renderers with
 * AlwaysOnTopSorting get the top order once at Start, and those with ForceHorizontalSorting get a
 * y-based order once at Start. All the rest are re-sorted by z every frame through
 * OrderInLayerSorter.Instance. The lists are built once in Awake, so renderers added later are not
 * handled.
 */
using peldador.Cydevex.Sorting;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    public class DynamicLayerSorter : MonoBehaviour
    {
        private Renderer[] mDynamicRenderersList;
        private Renderer[] mAlwaysOnTopRenderersList;
        private Renderer[] mHorizontalSortingRenderersList;

        private void Awake()
        {
            var allRenderers = this.GetComponentsInChildren<Renderer>(true);

            mAlwaysOnTopRenderersList = new System.Collections.Generic.List<Renderer>(allRenderers.Where(renderer => renderer.gameObject.GetComponent<AlwaysOnTopSorting>() != null)).ToArray();

            // A renderer with both marker components is in both lists, and it is removed from the
            // dynamic list either way.
            mHorizontalSortingRenderersList = new System.Collections.Generic.List<Renderer>(allRenderers.Where(renderer => renderer.gameObject.GetComponent<ForceHorizontalSorting>() != null)).ToArray();

            // Select all renderers minus the ones that are only always on top
            mDynamicRenderersList = new System.Collections.Generic.List<Renderer>(allRenderers.Except(mAlwaysOnTopRenderersList)).ToArray();

            // Delete the horizontal sorting ones from the dynamic renderers list
            mDynamicRenderersList = new System.Collections.Generic.List<Renderer>(mDynamicRenderersList.Except(mHorizontalSortingRenderersList)).ToArray();
        }

        private void Start()
        {
            mAlwaysOnTopRenderersList.ForEach(delegate(Renderer renderer)
            {
                OrderInLayerSorter.SortAlwaysOnTop(renderer);
            });

            mHorizontalSortingRenderersList.ForEach(delegate(Renderer renderer)
            {
                OrderInLayerSorter.Instance.SortHorizontal(renderer);
            });
        }

        /// <summary>
        /// Vertical order follows z, so it is recomputed each frame as objects move. With
        /// OverflowOffset 0, z = 2.5 gives -25, which scales to -25 * 32600 / 32767 and truncates
        /// to -24.
        /// </summary>
        private void Update()
        {
            mDynamicRenderersList.ForEach(delegate(Renderer renderer)
            {
                OrderInLayerSorter.Instance.SortVertical(renderer);
            });
        }
    }
}
