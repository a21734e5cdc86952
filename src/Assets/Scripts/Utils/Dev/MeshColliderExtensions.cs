using System;
using UnityEngine;

namespace peldador.Utils
{
    ///<summary>
    /// Operations that can be executed over MeshCollider.
    ///</summary>
    public static class MeshColliderExtensions
    {
        ///<summary>
        /// Fix loss of interaction with a mesh collider by creating a new mesh instance.
        /// This fixes the problem that the mesh is lost and the collider changes its way to detect colision.
        ///</summary>
        public static void FixMeshLoss(this MeshCollider meshCollider)
        {
            // Instantiate makes a new Mesh copied from the current one; assigning it makes the
            // collider rebuild. Each call makes another copy.
            meshCollider.sharedMesh = UnityEngine.Object.Instantiate(meshCollider.sharedMesh);
        }
    }
}
