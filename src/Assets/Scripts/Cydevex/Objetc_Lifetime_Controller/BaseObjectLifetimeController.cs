/*
 * Base for objects that areas wake, activate and put to sleep. Awake records which child renderers
 * and behaviours start enabled. Waking restores those states, sleeping disables them all, and each
 * transition raises its event. Wake-up runs only from states ordered before Awoken, activation
 * only from Awoken, and activation wakes the object first when needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex {
	public abstract class BaseObjectLifetimeController : MonoBehaviour {
		public event Action OnAwake; // O objeto ja iniciou o seu ciclo de vida, ele esta apto a viver.
		public event Action OnActivate; //O objeto chegou até a área de simulação do personagem, ele esta sendo computado.
		public event Action OnSleep; //O objeto não esta mais na area de simulação do personagem, ele foi desligado.

		public ObjectLifetimeState CurrentState {
			get {
				return _mCurrentState;
			}
		}

		private ObjectLifetimeState _mCurrentState = new ObjectLifetimeState();

		private Dictionary<Renderer, Boolean> mOriginalStateOfRenderers = new Dictionary<Renderer, Boolean>();
		private Dictionary<Behaviour, Boolean> mOriginalStateOfBehaviours = new Dictionary<Behaviour, Boolean>();

		/// <summary>
		/// GetComponentsInChildren includes this object and skips inactive children. So this
		/// controller records itself and is disabled on sleep, while children that are inactive at
		/// Awake are never touched.
		/// </summary>
		protected virtual void Awake() {
			Renderer[] childRenderers = this.gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer rendererInChildren in childRenderers) {
				mOriginalStateOfRenderers[rendererInChildren] = rendererInChildren.enabled;
			}

			Behaviour[] childBehaviours = this.gameObject.GetComponentsInChildren<Behaviour>();
			foreach (Behaviour behaviourInChildren in childBehaviours) {
				mOriginalStateOfBehaviours[behaviourInChildren] = behaviourInChildren.enabled;
			}
		}

		public void InvokeOnAwake() {
			// Restores the enabled flags recorded in Awake, then marks the object Awoken and
			// raises OnAwake. Nothing happens from Awoken or any state ordered after it.
			if (this._mCurrentState < ObjectLifetimeState.Awoken) {
				foreach (var rendererAssociatedEnableState in mOriginalStateOfRenderers) {
					Renderer renderer = rendererAssociatedEnableState.Key;
					Boolean enableRenderer = rendererAssociatedEnableState.Value;
					renderer.enabled = enableRenderer;
				}
				foreach (var behaviourAssociatedEnableState in mOriginalStateOfBehaviours) {
					Behaviour behaviour = behaviourAssociatedEnableState.Key;
					Boolean enableBehaviour = behaviourAssociatedEnableState.Value;
					behaviour.enabled = enableBehaviour;
				}

				this._mCurrentState = ObjectLifetimeState.Awoken;
				if (OnAwake != null) OnAwake();
			}
		}

		/// <summary>
		/// An object that is already Activated stays that way, and OnActivate is not raised again.
		/// </summary>
		public void InvokeOnActivate() {
			if (this._mCurrentState < ObjectLifetimeState.Awoken) {
				this.InvokeOnAwake();
			}
			if (this._mCurrentState == ObjectLifetimeState.Awoken) {
				this._mCurrentState = ObjectLifetimeState.Activated;
				if (OnActivate != null) OnActivate();
			}
		}

		public void InvokeOnSleep() {
			// Also runs from the default state, so an object that was never woken can still be put
			// to sleep. OnSleep is raised before the renderers and behaviours are switched off.
			if (this._mCurrentState >= ObjectLifetimeState.Awoken || this._mCurrentState == default(ObjectLifetimeState)) {
				this._mCurrentState = ObjectLifetimeState.Slept;
				if (OnSleep != null) OnSleep();
				foreach (var rendererAssociatedEnableState in mOriginalStateOfRenderers) {
					Renderer renderer = rendererAssociatedEnableState.Key;
					renderer.enabled = false;
				}
				foreach (var behaviourAssociatedEnableState in mOriginalStateOfBehaviours) {
					Behaviour behaviour = behaviourAssociatedEnableState.Key;
					behaviour.enabled = false;
				}
			}
		}
	}
}
