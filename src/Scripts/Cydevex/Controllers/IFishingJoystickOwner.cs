/*
 * Exposes one two-dimensional fishing joystick offset for its owner.
 */
using UnityEngine;

namespace peldador.Cydevex.Controllers
{
	public interface IFishingJoystickOwner
	{
		Vector2 FishingJoystickOffset { get; }
	}
}
