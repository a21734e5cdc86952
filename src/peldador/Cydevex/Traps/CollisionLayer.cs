/*
 * Fixed collision layer numbers 25 through 28 of Unity's 32.
 */
namespace peldador.Cydevex.Traps
{
	public enum CollisionLayer
	{
		Self = 25,
		HitAreaCollider = 26,
		CollectableEffectObjectsCollider = 27,
		RotatoryTrapCollider = 28
	}
}
