/*
 * The same lever highlightable, but it shows the Hook balloon icon instead of Sword.
 */
namespace peldador.Cydevex {
	public class TinyFishHighlightable_TimedLeverHook : TinyFishHighlightable_TimedLeverAttack {

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}


	}
}
