/*
 * Adds a fleeing state name to the enemy states for jellyfish.
 */
namespace peldador.Cydevex.Characters
{
	public class JellyfishStates : EnemyStates
	{
		public const string FLEEING_STATE = "Fleeing";
	}
}
