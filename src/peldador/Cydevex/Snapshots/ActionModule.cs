using System;
using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents a special case for execute an action on recover the snapshot.
    /// </summary>
    public class ActionModule : ISnapshotModule
    {
        private Action mAction;

        public ActionModule(Action action)
        {
            mAction = action;
        }

        public void Recover()
        {
            // Invoked without a null check, so the constructor must receive a non-null action.
            mAction.Invoke();
        }
    }
}
