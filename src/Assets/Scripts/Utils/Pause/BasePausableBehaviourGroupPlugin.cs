/*
 * Extension point that pauses or resumes one component type for pausable groups.
 */
using UnityEngine;

namespace peldador.Utils.Pause
{
	public abstract class BasePausableBehaviourGroupPlugin
	{
		public abstract void SetPauseState(Component component, bool isPaused);
	}
}
