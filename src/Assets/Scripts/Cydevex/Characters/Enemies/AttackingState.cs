/*
 * Names five attack phases as enum values, in declared order.
 */
namespace peldador.Cydevex.Characters.Enemies
{
	public enum AttackingState
	{
		PreDelay,
		Threatening,
		Attacking,
		PosAttack,
		PosDelay
	}
}
