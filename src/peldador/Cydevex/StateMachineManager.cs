/*
 * Tracks a current state chosen from a registered set of arbitrary objects, and raises
 * OnStateChanged each time SetState accepts a state.
 */
using System.Collections.Generic;

namespace peldador.Cydevex {
	public class StateMachineManager {
		
		public delegate void StateMachineStateChangedHandler(StateMachineManager stateMachine);
		public event StateMachineStateChangedHandler OnStateChanged;

		private object _mCurrentState;

		#region STATES
		private HashSet<object> mStates = new HashSet<object>();
		#endregion

		#region GETTERS/SETTERS
		public object CurrentState {
			get {
				return _mCurrentState;
			}
		}
		#endregion

		#region STATES
		public void AddState(object key) {
			mStates.Add(key);
		}

		/// <summary>
		/// Removing the current state leaves CurrentState unchanged.
		/// </summary>
		public void RemoveState(object key) {
			mStates.Remove(key);
		}

		public void SetState(object state, bool shouldOverride = false) {
			// A state equal to the current one is ignored unless shouldOverride is set, and an
			// unregistered state is always ignored, so AddState must come first. state must not be
			// null, because Equals is called on it. For example, with A registered and current,
			// SetState(A) does nothing, while SetState(A, true) raises OnStateChanged again.
			if (shouldOverride || !state.Equals(CurrentState)) {
				bool isState = false;
				if (mStates.Contains(state)) {
					isState = true;
				}

				if (isState) {
					_mCurrentState = state;

					if (OnStateChanged != null) {
						OnStateChanged(this);
					}
				}
			}
		}
		#endregion
	}
}
