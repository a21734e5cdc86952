/*
 * Groups snapshot modules so they can be restored together: modules come in through the
 * constructor or AddModules, and Recover calls each module's Recover in the order it was added.
 */
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;

namespace peldador.Cydevex.Snapshots
{
    public class Snapshot
    {
        private List<ISnapshotModule> mModules = new List<ISnapshotModule>();
        
        public Snapshot()
        {
        }
        
        public Snapshot(params ISnapshotModule[] modules)
        {
            AddModules(modules);
        }
        
        public void AddModules(params ISnapshotModule[] modules)
        {
            mModules.AddRange(modules);
        }

        /// <summary>
        /// Removes only the earliest module that is a T or derives from it; any later matches stay
        /// in the list.
        /// </summary>
        public void RemoveFirstModule <T>() where T: ISnapshotModule
		{
			var lModuleToRemove = mModules.First(lModule => lModule is T);
			
			mModules.Remove(lModuleToRemove);
		}
        
        public void Recover()
        {
            mModules.ForEach(module =>
            {
                module.Recover();
            });
        }
    }
}
