/*
 * Animator prop that adds a WaterCoast animation module with a random start value to its base
 * snapshot and does no per-update work.
 */
using UnityEngine;
using peldador.Cydevex.Props;
using peldador.Cydevex.Snapshots;

namespace peldador.Cydevex.Water
{
    public class WaterCoast : BaseAnimatorProp
    {
        protected override Snapshot InternalAwake()
        {
			Snapshot snapshot = base.InternalAwake();
            
			snapshot.AddModules(new PlayAnimationSnapshot(Animator, "WaterCoast", Random.Range(0f, 1f)));

            return snapshot;
        }

        protected override void InternalUpdate()
        {
        }
    }
}
