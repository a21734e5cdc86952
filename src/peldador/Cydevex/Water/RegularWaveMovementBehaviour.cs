/*
 * Names RegularWaveMovement as the animation the base class adds to its snapshot.
 */
using peldador.Cydevex.Props;

namespace peldador.Cydevex.Water
{
	public class RegularWaveMovementBehaviour : AbstractWaveMovementBehaviour
	{
	    protected override string GetAnimationName()
	    {
	        return "RegularWaveMovement";
	    }
	}
}
