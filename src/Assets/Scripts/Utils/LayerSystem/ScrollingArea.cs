/*
 * Defines the scrolling area's extent as the bounding box of all child MeshRenderers, expressed in
 * this object's local space. Each border keeps the z of this object's local position.
 */
using UnityEngine;
using System.Linq;

namespace peldador.Utils.LayerSystem
{
    public class ScrollingArea : BaseScrollingArea
    {
        protected override Vector3 GetTopRightAreaBorder()
        {
            float maxY, maxX;
            maxY = maxX = float.NegativeInfinity;
            GetComponentsInChildren<MeshRenderer>().ForEach(meshRenderer =>
            {
                // Converts only the world-space max corner of each renderer's bounds, then keeps
                // the largest X and Y across renderers. With no renderers the result stays at
                // negative infinity.
                var maximumPoint = meshRenderer.bounds.max;

                var localMaxPoint = transform.InverseTransformPoint(maximumPoint);

                maxX = Mathf.Max(maxX, localMaxPoint.x);
                maxY = Mathf.Max(maxY, localMaxPoint.y);
            });

            return new Vector3(maxX, maxY, transform.localPosition.z);
        }

        protected override Vector3 GetBottomLeftAreaBorder()
        {
            float minX, minY;
            // Mirrors the top-right search using minima, starting from positive infinity.
            minY = minX = float.PositiveInfinity;
            GetComponentsInChildren<MeshRenderer>().ForEach(meshRenderer =>
            {
                var minimumPoint = meshRenderer.bounds.min;

                var localMinPoint = transform.InverseTransformPoint(minimumPoint);

                minX = Mathf.Min(minX, localMinPoint.x);
                minY = Mathf.Min(minY, localMinPoint.y);
            });

            return new Vector3(minX, minY, transform.localPosition.z);
        }
    }
}
