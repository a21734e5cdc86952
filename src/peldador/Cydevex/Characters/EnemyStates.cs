/*
 * String names for enemy states, added to the shared character states.
 */
namespace peldador.Cydevex.Characters
{
	public class EnemyStates : CharacterStates
	{
		public const string PATROLLING_STATE = "Patrolling";

		public const string PURSUING_STATE = "Aggressive";

		public const string ATTACKING_STATE = "Attacking";
	}
}
