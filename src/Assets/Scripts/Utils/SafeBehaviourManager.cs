/*
 * Keeps one static set of every component passed to Destroy. GetComponent uses it to pass over
 * components that Unity has only scheduled for destruction at the end of the frame, which
 * GetComponents still returns until then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    public static class SafeBehaviourManager
    {
        private static HashSet<Component> sDestroyedComponents = new HashSet<Component>();

        public static void Destroy(Component component)
        {
            // The component is recorded before the Destroy request, so lookups in the same frame
            // already skip it.
            sDestroyedComponents.Add(component);
            Object.Destroy(component);
        }

        public static T GetComponent<T>(GameObject gameObject) where T : Component
        {
            foreach (T component in gameObject.GetComponents<T>())
            {
                if (!sDestroyedComponents.Contains(component))
                {
                    return component;
                }
            }
            return null;
        }
    }
}
