/*
 * Names eight ground kinds, with None first and therefore zero.
 */
namespace peldador.Cydevex {
	public enum GroundType {
		None,
		OutGround,
		Grass,
		Wood,
		Water,
		Rock,
		Dirt,
		Slime
	}
}
