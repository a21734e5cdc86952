/*
 * Names four lifetime states, with None first and therefore zero.
 */
namespace peldador.Cydevex {
	public enum ObjectLifetimeState {
		None,
		Slept,
		Awoken,
		Activated
	}
}
