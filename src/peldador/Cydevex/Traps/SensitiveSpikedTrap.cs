/*
 * Raises its spikes a short delay after a character enters its trigger and lowers them after a
 * fixed time, through two chained GameTimeScheduler callbacks. Both payloads are kept so that
 * pausing can pause them and sleep or destruction can stop them. Example: a touch at time 0 raises
 * the spikes at 0.6 and lowers them at 0.6 + 1.5 = 2.1.
 */
using UnityEngine;

using peldador.Utils;

using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Objects;
using peldador.Utils.Pause;
using peldador.Utils.Animations;

namespace peldador.Cydevex.Traps {
	public class SensitiveSpikedTrap : SpikedTrap {

		private const float TIME_TO_ACTIVATE_AFTER_TOUCH = 0.6f;
		private const float FIXED_ACTIVATED_TIME = 1.5f;

		[SerializeField]
		private float _activatedTime;

		private bool mIsActivationScheduled;
		private SchedulePayload mActivateSchedulePayload;
		private SchedulePayload mDeactivateSchedulePayload;

		protected override Snapshot InternalAwake() {
			// Overrides any inspector value, so every instance stays up for 1.5.
			this._activatedTime = FIXED_ACTIVATED_TIME;

			return base.InternalAwake();
		}

		protected override void OnActivate() {}
		
		protected override void InternalUpdate() {}

		/// <summary>
		/// Passes the pause state to whichever schedules exist.
		/// </summary>
		protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour) {
			if (this.mActivateSchedulePayload != null) {
				this.mActivateSchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
			
			if (this.mDeactivateSchedulePayload != null) {
				this.mDeactivateSchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
		}

		protected override void OnTriggerEnter(Collider other) {
			base.OnTriggerEnter(other);

			// just a quick way to detect a mortal character collision
			ColliderContainer container = other.GetComponent<ColliderContainer>();
			// During the 0.6 delay, mIsActivationScheduled stops further touches from adding more
			// schedules.
			if (container != null && !this.IsSpiked && !this.mIsActivationScheduled) {
				this.ScheduleActivation();
			}
		}

		private void ScheduleActivation() {
			this.mIsActivationScheduled = true;
			this.mActivateSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => {
				this.mIsActivationScheduled = false;
				this.IsSpiked = true;
				
				// The retract schedule is created only once the spikes are up, so its delay counts
				// from that moment.
				this.mDeactivateSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => {
					this.IsSpiked = false;
				}, 1, this._activatedTime);
			}, 1, TIME_TO_ACTIVATE_AFTER_TOUCH);
		}

		/// <summary>
		/// Also clears the flag, so a later touch can schedule activation again.
		/// </summary>
		private void RemoveActivateSchedule() {
			if (this.mActivateSchedulePayload != null) {
				this.mIsActivationScheduled = false;
				this.mActivateSchedulePayload.Stop();
			}
		}

		private void RemoveSchedules() {
			this.RemoveActivateSchedule();
			if (this.mDeactivateSchedulePayload != null) {
				this.mDeactivateSchedulePayload.Stop();
			}
		}

		protected override void OnSleep() {
			this.RemoveSchedules();
			base.OnSleep();
		}

		private void OnDestroy() {
			this.RemoveSchedules();
		}
	}
}
