using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents a special case for enable an inactive GameObject.
    /// </summary>
    public class ActivateObjectModule : ISnapshotModule
    {
        private GameObject mGameObject;

        public ActivateObjectModule(GameObject gameObject)
        {
            mGameObject = gameObject;
        }

        public void Recover()
        {
            // Recover only ever activates; it never deactivates an object.
            mGameObject.SetActive(true);
        }
    }
}
