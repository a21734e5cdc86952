/*
 * Exposes one two-dimensional walk joystick offset for its owner.
 */
using UnityEngine;

namespace peldador.Cydevex.Controllers
{
	public interface IWalkJoystickOwner
	{
		Vector2 WalkJoystickOffset { get; }
	}
}
