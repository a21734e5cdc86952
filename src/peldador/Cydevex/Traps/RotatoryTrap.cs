/*
 * Spins a set of spiked rods about the vertical axis while its Warnable reports a clear state, and
 * hurts characters that touch the spikes. InternalAwake wires collision events from the child
 * ColliderBroadcasters and gathers every RotatoryTrapRotatingRoot under one new RotationObj, so a
 * single rotation turns all the rods. It also subscribes to lifetime and Warnable events, whose
 * handlers call RefreshActivatedState to set mActivated and start or stop the looping sound.
 * InternalUpdate turns RotationObj only while mActivated is true, and sleep resets its rotation.
 * RefreshRods rebuilds the rod and spike hierarchy from the serialized counts.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using peldador.Utils;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Objects;
using peldador.Utils.Pause;
using peldador.Utils.Animations;

namespace peldador.Cydevex.Traps {
	public class RotatoryTrap : TrapWithLifetime {

		[Range(1, 10)]
		[SerializeField]
		private byte _numberOfRods = 1;

		[Range(-720f, 720f)]
		[SerializeField]
		private float _degreesPerSecond;

		[Range(0, 360)]
		[SerializeField]
		private int _initialAngle;

		[Range(1, 10)]
		[SerializeField]
		private byte _numberOfSpikePairsPerRod = 1;

		[SerializeField]
		private bool _createPhysicalColliders;

		private GameObject mRotationObj;
		private bool mActivated;

		protected override Snapshot InternalAwake() {
			this.GetComponentsInChildren <ColliderBroadcaster>().ForEach(delegate(ColliderBroadcaster colliderBroadcaster) {
				colliderBroadcaster.TriggerStay += this.HandleSpikeTriggerStay;
				colliderBroadcaster.CollisionEnter += this.HandleSceneCollisionEnter;
			});

			var rotationObjs = new List<GameObject>(this.GetComponentsInChildren <RotatoryTrapRotatingRoot>().Select(trap => trap.gameObject));

			// At least one RotatoryTrapRotatingRoot child is required, because the pivot takes the
			// first root's position and parent.
			mRotationObj = new GameObject("RotationObj");
			mRotationObj.transform.position = rotationObjs[0].transform.position;
			mRotationObj.transform.parent = rotationObjs[0].transform.parent;
			
			rotationObjs.ForEach(delegate(GameObject obj) {
				obj.transform.SetParent(mRotationObj.transform);
			});

			// Both SetParent and the parent property keep world scale, so local scales are forced
			// back to one and everything inherits the original parent's scale.
			mRotationObj.transform.localScale = Vector3.one;
			rotationObjs.ForEach(delegate(GameObject obj) {
				obj.transform.localScale = Vector3.one;
			});

			this.GetComponent<BaseObjectLifetimeController>().OnSleep += HandleSleep;
			this.GetComponent<BaseObjectLifetimeController>().OnActivate += HandleActivate;

			this.GetComponent<Warnable>().WarnableClearStateChanged += HandleWarnableClearStateChanged;
			this.GetComponent<Warnable>().SetSwitchActivationTarget(Switch.eSwitchActivationTargets.Trap);

			// create physical colliders
			if (_createPhysicalColliders) {
				this.GetComponentsInChildren <RotatoryTrapPiece>().ForEach(delegate(RotatoryTrapPiece piece) {
					piece.CreatePhysicalCollider();
				});
			}

			return base.InternalAwake();
		}

		void HandleWarnableClearStateChanged(object sender, Warnable.WarnableClearStateChangedEventArgs e) {
			RefreshActivatedState();
		}

		/// <summary>
		/// The sound is keyed by this instance's hash code, so the stop call matches the sound
		/// started by the same trap.
		/// </summary>
		private void RefreshActivatedState() {
			mActivated = this.GetComponent<Warnable>().GetClearState();
			if (mActivated) {
				// start sound
				SoundManager.PlayRotatoryTrap(this.GetHashCode(), this.transform.position);
			} else {
				// stop sound
				SoundManager.StopRotatoryTrap(this.GetHashCode());
			}
		}

		void HandleSleep() {
			// Returns the pivot to identity, so the rods go back to their local poses while the
			// trap sleeps.
			mRotationObj.transform.rotation = Quaternion.Euler(Vector3.zero);
		}

		void HandleActivate() {
			RefreshActivatedState();
		}

		/// <summary>
		/// Rebuilds the rods from the first root and the first spike piece. DestroyImmediate
		/// removes the extra copies before the later searches run. Spike pieces are duplicated
		/// first, so every rod copy made afterwards carries the full row of pieces.
		/// </summary>
		public void RefreshRods() {
			var rotationObj1 = this.GetComponentInChildren<RotatoryTrapRotatingRoot>().gameObject;
			rotationObj1.transform.rotation = Quaternion.Euler(0, 0, 0);
			var pole1 = rotationObj1.GetComponentInChildren <RotatoryTrapPole>();
			var poleRenderer = pole1.GetComponent<SpriteRenderer>();

			var spikesObjs = new List<GameObject>(this.GetComponentsInChildren<RotatoryTrapPiece>().Select(trap => trap.gameObject));

			// destroy all but one spikes object
			for (var i = 1; i < spikesObjs.Count; i++)
				UnityEngine.Object.DestroyImmediate(spikesObjs[i]);

			spikesObjs.Clear();

			// duplicate spikes object
			spikesObjs = new List<GameObject>();
			var spikesObj1 = this.GetComponentInChildren <RotatoryTrapPiece>().gameObject;
			spikesObjs.Add(spikesObj1);

			for (var i = 1; i < this._numberOfSpikePairsPerRod; i++) {
				var instantiatedObj = Instantiate(spikesObj1) as GameObject;
				instantiatedObj.transform.parent = spikesObj1.transform.parent;
				// Copy i sits i times the sprite's unscaled width along the first piece's right
				// axis.
				instantiatedObj.transform.position = spikesObj1.transform.position + spikesObj1.GetComponent<SpriteRenderer>().sprite.bounds.size.x * spikesObj1.transform.right * i;
				instantiatedObj.transform.rotation = spikesObj1.transform.rotation;
				instantiatedObj.transform.localScale = spikesObj1.transform.localScale;

				spikesObjs.Add(instantiatedObj);
			}

			var rotationObjs = new List<GameObject>(this.GetComponentsInChildren <RotatoryTrapRotatingRoot>().Select(trap => trap.gameObject));

			// destroy all but one root object
			for (var i = 1; i < rotationObjs.Count; i++)
				UnityEngine.Object.DestroyImmediate(rotationObjs[i]);

			rotationObjs.Clear();

			// duplicate root object
			rotationObjs = new List<GameObject>();
			rotationObjs.Add(rotationObj1);

			for (var i = 1; i < this._numberOfRods; i++) {
				var instantiatedObj = Instantiate(rotationObj1) as GameObject;
				instantiatedObj.transform.parent = rotationObj1.transform.parent;
				instantiatedObj.transform.position = rotationObj1.transform.position;
				instantiatedObj.transform.rotation = rotationObj1.transform.rotation;
				instantiatedObj.transform.localScale = rotationObj1.transform.localScale;
				// Example: 3 rods with _initialAngle 30 give copies at 30 + 120 = 150 and 30 + 240
				// = 270 degrees, and the first root is set to 30 at the end. The first root's
				// rotation was zeroed above, so these angles do not stack.
				instantiatedObj.transform.Rotate(0, this._initialAngle + (360f / this._numberOfRods) * i, 0);

				// Each copy's pole gets a CopySorting that points at the first pole's renderer.
				var copySorting = instantiatedObj.GetComponentInChildren<RotatoryTrapPole>().gameObject.AddComponent<CopySorting>();
				copySorting.ToCopyRenderer = poleRenderer;

				rotationObjs.Add(instantiatedObj);
			}

			rotationObj1.transform.rotation = Quaternion.Euler(0, this._initialAngle, 0);
		}

		/// <summary>
		/// Only objects that carry a PropParticleEmitter trigger the stone effect, which is placed
		/// at the first contact. The sound plays only for the four listed layers.
		/// </summary>
		void HandleSceneCollisionEnter(Collision collision) {
			if (collision.gameObject.GetComponent<PropParticleEmitter>() != null) {
				ContactPoint cp = collision.contacts.First();
				PropParticleEffectMaker.Emit(PropEffectType.Stone, cp.point, cp.normal);

				if (collision.collider.gameObject.layer == (int)CollisionLayer.Self || collision.collider.gameObject.layer == (int)CollisionLayer.HitAreaCollider || collision.collider.gameObject.layer == (int)CollisionLayer.CollectableEffectObjectsCollider || collision.collider.gameObject.layer == (int)CollisionLayer.RotatoryTrapCollider)
					SoundManager.PlayStoneHit(this.transform.position);
			}
		}

		/// <summary>
		/// Runs on every physics step of overlap and passes each character owner to HurtCharacter.
		/// </summary>
		void HandleSpikeTriggerStay(Collider other) {
			ColliderContainer container = other.GetComponent<ColliderContainer>();
			if (container != null) {
				this.HurtCharacter(container.Owner, other);
			}
		}

		protected override void OnActivate() {}
		protected override void OnSleep() {}

		protected override void InternalUpdate() {
			// if aggro and active
			if (mActivated) {
				// The rotation scales with frame time: at 90 degrees per second and 0.02 s per
				// frame, the rods turn 1.8 degrees, and negative values spin the other way.
				mRotationObj.transform.Rotate(0, _degreesPerSecond * Time.deltaTime, 0);
			}
		}

		public override Vector3 AnchorPoint {
			get {
				return this.transform.position;
			}
		}
	}
}
