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
            minY = minX = float.PositiveInfinity;
            GetComponentsInChildren<MeshRenderer>().ForEach(meshRenderer =>
            {
                var maximumPoint = meshRenderer.bounds.min;

                var localMaxPoint = transform.InverseTransformPoint(maximumPoint);

                minX = Mathf.Min(minX, localMaxPoint.x);
                minY = Mathf.Min(minY, localMaxPoint.y);
            });

            return new Vector3(minX, minY, transform.localPosition.z);
        }
    }
}
