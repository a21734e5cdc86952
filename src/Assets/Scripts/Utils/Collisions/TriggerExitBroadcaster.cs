/*
 * Keeps a set of colliders that entered this trigger and raises TriggerExit when they leave. A
 * collider leaves either through OnTriggerExit or, on the Update poll, because it was destroyed or
 * disabled. Entries can also be added by hand through RegisterTrigger.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.Collisions
{
    public class TriggerExitBroadcaster : MonoBehaviour
    {
        private readonly HashSet<Collider> mEnteredColliders = new HashSet<Collider>();

        public delegate void TriggerExitHandler (Collider collider);

        public event TriggerExitHandler TriggerExit;

        private void OnTriggerEnter(Collider collider)
        {
            RegisterTrigger(collider);
        }

        public void RegisterTrigger(Collider collider)
        {
            // Duplicates are ignored by the set, so a collider is tracked once no matter how many
            // times it enters.
            mEnteredColliders.Add(collider);
        }

        private void OnTriggerExit(Collider collider)
        {
            RemoveEnteredCollider(collider);
        }

        private void Update()
        {
            // The loop iterates over a copy, because removing items from the HashSet while
            // enumerating it directly would throw.
            foreach (var collider in new List<Collider>(mEnteredColliders))
            {
                // A destroyed collider compares equal to null through Unity's overloaded equality,
                // so destroyed entries are also cleared here.
                if (collider == null || !collider.enabled)
                {
                    RemoveEnteredCollider(collider);
                }
            }
        }

        private void RemoveEnteredCollider(Collider collider)
        {
            // The event fires only when the collider was actually tracked, so a collider that
            // exits and is also polled out is reported just once.
            if (mEnteredColliders.Remove(collider))
            {
                if (TriggerExit != null)
                {
                    TriggerExit(collider);
                }
            }
        }
    }
}
