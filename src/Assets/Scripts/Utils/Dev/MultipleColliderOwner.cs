using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace peldador.Utils
{
    ///<summary>
    /// Add possibility to use multiple colliders for one game object
    /// An actual use just uses one collider for object: It means that it's not
    /// possible to use BoxCollider, SphereCollider and CapsuleCollider in the same
    /// GameObject.
    ///
    /// Actually, despite it's mandatory to search for determined class type, this class
    /// do not configure the colliders, just enable the ones we need.
    ///</summary>
    public class MultipleColliderOwner : MonoBehaviour
    {
        Dictionary<Type, List<Collider>> mCollidersBuffer = new Dictionary<Type, List<Collider>>();

        void Awake()
        {
            //initialize the collider buffers
            mCollidersBuffer.Add(typeof(BoxCollider), new List<Collider>());
            // Only these types can be requested; any other T throws KeyNotFoundException in
            // PrepareColliders.
            mCollidersBuffer.Add(typeof(SphereCollider), new List<Collider>());
        }

        ///<summary>
        /// Get the colliders that is used in the game object
        /// It returns the collider in the objects buffer and if it's necessary
        /// create new objects
        ///
        /// Return: quantity collders will be returned
        ///</summary>
        public IEnumerable<T> PrepareColliders<T>(int quantity) where T : Collider
        {
            // This is an iterator: nothing runs until it is enumerated, and surplus colliders are
            // disabled only if the caller enumerates to the end.
            Type colliderType = typeof(T);
            List<Collider> collidersList = mCollidersBuffer[colliderType];

            int index = 0;
            //get all need colliders and create them if needed
            while (index < quantity)
            {
                // object is empty, create a new one
                Collider localCollider;
                // Buffered colliders are reused in order; extra ones are added and kept. E.g.
                // quantity 2 with 4 buffered enables 2 and disables 2.
                if (index < collidersList.Count)
                {
                    localCollider = collidersList[index];
                    localCollider.enabled = true;
                }
                else
                {
                    localCollider = gameObject.AddComponent<T>();
                    collidersList.Add(localCollider);
                }
                yield return (T)(object)localCollider;
                index++;
            }

            //hide all unused colliders
            while (index < collidersList.Count)
            {
                // Unused colliders are disabled, not destroyed, so a later call can reuse them.
                collidersList[index].enabled = false;
                index++;
            }
        }
    }
}
