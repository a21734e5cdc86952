/*
 * Touch movement controller kinds; Joystick takes Free's value, so the two compare equal.
 */
namespace peldador.Cydevex
{
	public enum TouchMovementControllerTypes
	{
		Free,
		Fixed,
		Joystick = Free
	}
}
