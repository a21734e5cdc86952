/*
 * Base component for a scene object that a tiny fish can highlight. At Awake it can subscribe to a
 * child trigger collider, then caches the subclass's positioning offset and balloon icon before
 * calling the OnDidAwake hook. When the main character enters the trigger, the subclass hook runs,
 * the trigger object is destroyed and the character is handed this highlightable. Subclasses raise
 * HighlightableObjectiveCompleted and IconChanged through the protected helpers.
 */
using System;
using UnityEngine;
using peldador.Cydevex.Characters;

namespace peldador.Cydevex {
	public abstract class AbstractTinyFishHighlightable : MonoBehaviour {

		public event EventHandler<EventArgs> HighlightableObjectiveCompleted;
		public event EventHandler<EventArgs> IconChanged;

		[SerializeField] private GameObject _highlightTriggerObject;

		public Vector3 FishPositioningOffset { get; private set; }
		public TinyFlyingFish.eBalloonIconTypes BalloonIconType { get; private set; }

		private Collider mHighlightTrigger;

		private void Awake() {
			// _highlightTriggerObject must hold a Collider in its children, and that Collider must
			// carry a ColliderBroadcaster, or these lookups fail; subclasses without a trigger
			// return false from GetNeedsATrigger.
			if(GetNeedsATrigger()) {
				mHighlightTrigger = _highlightTriggerObject.GetComponentInChildren<Collider>();
				ColliderBroadcaster colliderBroadcaster = mHighlightTrigger.GetComponent<ColliderBroadcaster>();
				colliderBroadcaster.TriggerEnter += HandleTriggerEnter;
			}
			FishPositioningOffset = GetFishPositioningOffset();
			BalloonIconType = GetBalloonIconType();
			OnDidAwake();
		}

		private void Update() {
			OnDidUpdate(Time.deltaTime);
		}

		protected virtual void OnDidUpdate(float deltaTime) { }

		protected virtual bool GetNeedsATrigger() {
			return true;
		}

		protected void OnIconChanged() {
			// Recomputed here because the value cached in Awake is stale when a subclass's icon
			// depends on later state.
			BalloonIconType = GetBalloonIconType();
			if(IconChanged != null) {
				IconChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnDidAwake() { }

		protected virtual void OnPlayerEnteredTrigger() { }

		public virtual void OnTinyFishActivatedHeyListen() { }

		private void HandleTriggerEnter(Collider collider) {
			ColliderContainer colliderContainer = collider.GetComponent<ColliderContainer>();
			if(colliderContainer != null && colliderContainer.Owner is MainCharacter) {
				// The subclass hook runs before the trigger object is destroyed and before the
				// character is told, so both see its effects.
				OnPlayerEnteredTrigger();
				DestroyHighlightableTriggerObject();
				(colliderContainer.Owner as MainCharacter).OnCollidedWithTinyFishHighlightable(this);
			}
		}

		protected void DestroyHighlightableTriggerObject() {
			GameObject.Destroy(_highlightTriggerObject);
		}

		#region ABSTRACT

		protected abstract Vector3 GetFishPositioningOffset();
		protected abstract TinyFlyingFish.eBalloonIconTypes GetBalloonIconType();

		#endregion

		#region EVENT_HANDLERS
		protected void OnHighlightableObjectiveCompleted() {
			if(HighlightableObjectiveCompleted != null) {
				HighlightableObjectiveCompleted(this, EventArgs.Empty);
			}
		}
		#endregion

	}
}
