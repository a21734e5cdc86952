/*
 * GameObject helpers for combined bounds and size, for finding the camera above an object, and for
 * toggling renderers. GetBounds gathers the object's own Transform or its whole hierarchy, gets
 * their bounds from the IEnumerable extension, and merges them. GetSize reads the merged size.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace peldador.Utils
{
    public static class GameObjectExtensions
    {
        public static Bounds GetBounds (this GameObject obj, bool recursive, bool includeInactive)
        {
            IEnumerable<Transform> includedObjs;
            if (recursive)
            {
                includedObjs = obj.GetComponentsInChildren<Transform> (includeInactive);
            }
            else
            {
                includedObjs = IEnumerableExtensions.AsEnumerable (obj.transform);
            }

            // With no transforms or no bounds, a default Bounds with zero centre and zero size is
            // returned.
            if (includedObjs != null && includedObjs.Count () > 0)
            {
                var bounds = includedObjs.GetBounds ().ToArray ();
                if (bounds.Length > 0)
                {
                    // Starting from the first box rather than an empty Bounds keeps the origin out
                    // of the union when the objects are far from it.
                    Bounds totalBounds = bounds [0];
                    for (int i = 1; i < bounds.Length; ++i)
                    {
                        totalBounds.Encapsulate (bounds [i]);
                    }
                    return totalBounds;
                }
            }
            return new Bounds ();
        }

        public static Vector3 GetSize (this GameObject obj, bool recursive = true, bool includeInactive = false)
        {
            var bounds = obj.GetBounds (recursive, includeInactive);
            return bounds.size;
        }

        public static Camera GetParentCamera (this GameObject obj, bool includeInactive = false)
        {
            // The search starts at the object itself; when neither it nor any parent has a camera,
            // Camera.main is used.
            var parentCameras = obj.GetComponentsInParent<Camera> (includeInactive);
            if (parentCameras.Length > 0)
            {
                return parentCameras [0];
            }
            else
            {
                return Camera.main;
            }
        }

        public static void SetVisibility (this GameObject gameObject, bool visible)
        {
            // The children include the object itself; renderers on inactive children are not
            // touched.
            var renderers = gameObject.GetComponentsInChildren<Renderer> ();
            foreach (var renderer in renderers)
            {
                renderer.enabled = visible;
            }
        }
    }
}
