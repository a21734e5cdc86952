/*
 * Highlightable for a child pushable object that completes once the object has been pushed for
 * TIME_NEEDED_TO_PUSH seconds in total. Start and stop events toggle mIsPushing, and each Update
 * adds the frame time while pushing. Time adds up across separate pushes because mElapsedPushing
 * is never reset.
 */
using System;
using UnityEngine;

namespace peldador.Cydevex {
	public class TinyFishHighlightable_Statue : AbstractTinyFishHighlightable {
		private const float TIME_NEEDED_TO_PUSH = 0.75f;
		
		private bool mIsPushing;
		private bool mAlreadyPushedEnough;
		private float mElapsedPushing;

		protected override void OnDidAwake() {
			PushableObject.AbstractPushableObject pushableObj = GetComponentInChildren<PushableObject.AbstractPushableObject>();
			pushableObj.StartedPushing += HandleStartedPushing;
			pushableObj.StoppedPushing += HandleStoppedPushing;
		}

		private void HandleStoppedPushing(object sender, EventArgs e) {
			mIsPushing = false;
		}

		private void HandleStartedPushing(object sender, EventArgs e) {
			mIsPushing = true;
		}

		protected override void OnDidUpdate(float deltaTime) {
			if(!mAlreadyPushedEnough && mIsPushing) {
				mElapsedPushing += deltaTime;
				// For example, at 60 fps each frame adds about 0.0167, so the total reaches 0.75
				// around the 45th pushing frame. Completion then fires once, and
				// mAlreadyPushedEnough stops any further counting.
				if(mElapsedPushing >= TIME_NEEDED_TO_PUSH) {
					mAlreadyPushedEnough = true;
					OnHighlightableObjectiveCompleted();
				}
			}
		}

		protected override Vector3 GetFishPositioningOffset() {
			return new Vector3(0f, 340f, -10f);
		}

		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
			return TinyFlyingFish.eBalloonIconTypes.BoxPush;
		}


	}
}
