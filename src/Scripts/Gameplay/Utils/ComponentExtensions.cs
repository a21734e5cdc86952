/*
 * Component lookups that search a GameObject's own level, its children and then its parents, plus
 * a Transform position setter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace peldador.Utils
{
    public static class ComponentExtensions
    {
        public static T GetComponentInAllLevels<T> (this Component component)
        {
            // Children are searched first, and Unity's GetComponentInChildren includes the object
            // itself, so parents are tried only when nothing is found at or below it.
            T searchedComponent = component.GetComponentInChildren<T> ();
            if (searchedComponent == null)
            {
                searchedComponent = component.GetComponentInParent<T> ();
            }
            return searchedComponent;
        }

        public static IEnumerable<T> GetComponentsInAllLevels<T> (this Component component)
        {
            foreach (var searchedComponent in component.GetComponentsInChildren<T>())
            {
                yield return searchedComponent;
            }

            // GetComponentsInParent also starts at this object, whose components the child search
            // already yielded, so those are skipped to avoid duplicates.
            foreach (var searchedComponent in component.GetComponentsInParent<T>())
            {
                Component found = searchedComponent as Component;
                if (found != null && found.gameObject == component.gameObject)
                    continue;
                yield return searchedComponent;
            }

        }

        public static void TranslateTo (this Transform transform, Vector3 position)
        {
            transform.position = position;
        }
    }
}
