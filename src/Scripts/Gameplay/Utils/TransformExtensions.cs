/*
 * Transform helpers for direct children, all descendants, name search and renderer bounds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    public static class TransformExtensions
    {
        public static Transform[] GetChildren (this Transform transform)
        {
            var children = new List<Transform> ();
            foreach (Transform child in transform)
            {
                children.Add (child);
            }
            return children.ToArray ();
        }

        /// <summary>
        /// Depth-first, listing each child before its own descendants and never the transform
        /// itself. For example, A with children B (holding C) and D gives B, C, D.
        /// </summary>
        public static Transform[] GetChildrenRecursively (this Transform transform)
        {
            var children = new List<Transform> ();
            foreach (Transform child in transform)
            {
                children.Add (child);
                children.AddRange (child.GetChildrenRecursively ());
            }
            return children.ToArray ();
        }

        public static Transform FindChild (this Transform transform, string name, bool recursive)
        {
            // Returns the first child whose name matches exactly, in that order, or null. The
            // recursive search builds the whole list before comparing.
            foreach (Transform child in recursive ? transform.GetChildrenRecursively () : transform.GetChildren ())
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Lazy: yields the bounds of each transform that has a Renderer, skipping the rest, only
        /// as the result is enumerated.
        /// </summary>
        public static IEnumerable<Bounds> GetBounds (this IEnumerable<Transform> transforms)
        {
            foreach (var transform in transforms)
            {
                var renderer = transform.GetComponent<Renderer> ();
                if (renderer != null)
                {
                    yield return renderer.bounds;
                }
            }
        }
    }
}
