/*
 * Adds a module to the base prop's snapshot that plays the subclass's animation with a random
 * start value; there is no per-update work.
 */
using UnityEngine;
using peldador.Cydevex.Props;
using peldador.Cydevex.Snapshots;

namespace peldador.Cydevex.Water
{
	public abstract class AbstractWaveMovementBehaviour : BaseAnimatorProp 
	{
	    protected override Snapshot InternalAwake()
	    {
			Snapshot snapshot = base.InternalAwake();

	        snapshot.AddModules(new PlayAnimationSnapshot(Animator, GetAnimationName(), Random.Range(0f,1f)));

	        return snapshot;
	    }


        protected abstract string GetAnimationName();

	    protected override void InternalUpdate()
	    {
	    }
	}
}
