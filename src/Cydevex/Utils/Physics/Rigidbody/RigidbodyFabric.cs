/*
 * Adds a rigidbody for flat movement, with no drag, no gravity, a locked height and frozen
 * rotation, so it moves only along x and z.
 */
using UnityEngine;

namespace peldador.Cydevex
{
    public static class RigidbodyFabric
    {
        public static Rigidbody Create(GameObject gameObject)
        {
            Rigidbody myRigidbody = gameObject.AddComponent<Rigidbody>();

            myRigidbody.drag = 0;
            myRigidbody.angularDrag = 0;
            myRigidbody.useGravity = false;
            myRigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;

            return myRigidbody;
        }
    }
}
