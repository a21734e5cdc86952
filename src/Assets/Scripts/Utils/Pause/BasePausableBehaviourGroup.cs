/*
 * Pauses and resumes a set of components chosen by the subclass. Pausing sorts each found
 * component into one category by the first type check it passes, caches its state and freezes it.
 * Resuming walks the same lists, restores state on objects not yet destroyed, and then clears
 * every list and cache. Components outside the built-in categories go to plugins registered by
 * type, which all groups share. Calls must alternate between pause and resume, because a second
 * pause adds the same components again and the cache Add calls throw on the repeated key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace peldador.Utils.Pause
{
	public abstract class BasePausableBehaviourGroup : MonoBehaviour
	{
		/// <summary>
		/// Called only when pausing; resume reuses the lists gathered then.
		/// </summary>
		protected abstract IEnumerable<Component> SearchComponentsToPause();

		private bool _mIsPaused;

		Dictionary<Rigidbody, Vector3> mRigidBodyVelocityCache = new Dictionary<Rigidbody, Vector3>();
		Dictionary<Rigidbody, bool> mRigidBodyKinematicCache = new Dictionary<Rigidbody, bool>();
		Dictionary<Rigidbody2D, Vector2> mRigidBody2DVelocityCache = new Dictionary<Rigidbody2D, Vector2>();
		Dictionary<Rigidbody2D, bool> mRigidBody2DKinematicCache = new Dictionary<Rigidbody2D, bool>();
		Dictionary<TrailRenderer, float> mTrailRendererTimeCache = new Dictionary<TrailRenderer, float>();
		Dictionary<Animator, bool> mAnimatorEnabledCache = new Dictionary<Animator, bool>();

		List<Rigidbody> mPausedRigidBodies = new List<Rigidbody>();
		List<Rigidbody2D> mPausedRigidBodies2D = new List<Rigidbody2D>();
		List<TrailRenderer> mTrailRenderers = new List<TrailRenderer>();
		List<Animator> mPausedAnimators = new List<Animator>();
		List<PausableBehaviour> mPausableBehaviours = new List<PausableBehaviour>();
		List<ParticleSystem> mPausedParticleSystems = new List<ParticleSystem>();
		Dictionary<Type, List<Component>> mPausedGenericComponents = new Dictionary<Type, List<Component>>();

		/// <summary>
		/// Shared by every group. AddPlugin throws if a plugin for the same type is already
		/// registered.
		/// </summary>
		private static Dictionary<Type, BasePausableBehaviourGroupPlugin> sPlugins = new Dictionary<Type, BasePausableBehaviourGroupPlugin>();

		public static void AddPlugin<T>(BasePausableBehaviourGroupPlugin plugin)
		{
			var type = typeof(T);
			// The key is T, not the plugin's class, so the plugin handles every component
			// assignable to T.
			sPlugins.Add(type, plugin);
		}

		public bool IsPaused { get { return _mIsPaused; } }

		public void SetPauseState(bool isPaused)
		{
			_mIsPaused = isPaused;

			if (isPaused)
			{
				// pre-allocate list            
				foreach (var pair in sPlugins)
				{
					var type = pair.Key;
					// Gives each plugin type an empty list up front, so the loop below can Add
					// without checking.
					mPausedGenericComponents[type] = new List<Component>();
				}

				// get everything than can be paused 
				var components = SearchComponentsToPause();

				Component tempComponent;

				foreach (var component in components)
				{
					tempComponent = component;
					if (tempComponent is Rigidbody)
					{
						mPausedRigidBodies.Add((Rigidbody)tempComponent);
					}
					else if (tempComponent is Rigidbody2D)
					{
						mPausedRigidBodies2D.Add((Rigidbody2D)tempComponent);
					}
					else if (tempComponent is TrailRenderer && tempComponent.GetComponent<ImNotAPausable>() == null)
					{
						mTrailRenderers.Add((TrailRenderer)tempComponent);
					}
					else if (tempComponent is Animator)
					{
						mPausedAnimators.Add((Animator)tempComponent);
					}
					else if (tempComponent is PausableBehaviour)
					{
						mPausableBehaviours.Add((PausableBehaviour)tempComponent);
					}
					else if (tempComponent is ParticleSystem)
					{
						// Only systems playing at pause time are stored, so resume does not start
						// systems that were stopped.
						if (((ParticleSystem)tempComponent).isPlaying)
						{
							mPausedParticleSystems.Add((ParticleSystem)tempComponent);
						}
					}
					else
					{
						foreach (var pair in sPlugins)
						{
							var type = pair.Key;
							var componentType = tempComponent.GetType();
							// A component that matches several plugin types lands in each of their
							// lists and is paused by each of those plugins.
							if (type.IsAssignableFrom(componentType))
							{
								mPausedGenericComponents[type].Add(tempComponent);
							}
						}
					}
				}
			}

			// The same calls serve both directions. On resume they restore from the caches filled
			// at pause time.
			SetPauseStateOnRigidbodies(isPaused);
			SetPauseStateOnRigidbodies2D(isPaused);
			SetPauseStateOnTrailRenderers(isPaused);
			SetPauseStateOnAnimators(isPaused);
			SetPauseStateOnPausableBehaviours(isPaused);
			SetPauseStateOnParticleSystems(isPaused);
			SetPauseStateOnGenericComponents(isPaused);

			if (!isPaused)
			{
				// Clearing after resume lets the next pause start from empty lists and caches.
				mPausedRigidBodies.Clear();
				mPausedRigidBodies2D.Clear();
				mRigidBodyVelocityCache.Clear();
				mRigidBodyKinematicCache.Clear();
				mRigidBody2DVelocityCache.Clear();
				mRigidBody2DKinematicCache.Clear();
				mTrailRenderers.Clear();
				mTrailRendererTimeCache.Clear();
				mPausedAnimators.Clear();
				mAnimatorEnabledCache.Clear();
				mPausableBehaviours.Clear();
				mPausedParticleSystems.Clear();
				mPausedGenericComponents.Clear();
			}
		}

		private void SetPauseStateOnRigidbodies(bool isPaused)
		{
			foreach (var body in mPausedRigidBodies)
			{
				if (isPaused)
				{
					mRigidBodyVelocityCache.Add(body, body.velocity);
					mRigidBodyKinematicCache.Add(body, body.isKinematic);
				}

				if (isPaused)
				{
					// Making the body kinematic stops physics from moving it. Its velocity and
					// kinematic flag were cached just above for resume.
					body.isKinematic = isPaused;
				}
				else
				{
					// Unity objects destroyed during the pause compare equal to null and are
					// skipped.
					if (body != null)
					{
						body.isKinematic = mRigidBodyKinematicCache[body];
						// Velocity is written back only when the body was non-kinematic before the
						// pause.
						if (!body.isKinematic)
						{
							body.velocity = mRigidBodyVelocityCache[body];
						}
					}
				}
			}
		}

		private void SetPauseStateOnRigidbodies2D(bool isPaused)
		{
			foreach (var body in mPausedRigidBodies2D)
			{
				if (isPaused)
				{
					mRigidBody2DVelocityCache.Add(body, body.velocity);
					mRigidBody2DKinematicCache.Add(body, body.isKinematic);
				}

				if (isPaused)
				{
					body.isKinematic = isPaused;
				}
				else
				{
					if (body != null)
					{
						body.isKinematic = mRigidBody2DKinematicCache[body];
						if (!body.isKinematic)
						{
							body.velocity = mRigidBody2DVelocityCache[body];
						}
					}
				}
			}
		}

		private void SetPauseStateOnTrailRenderers(bool isPaused)
		{
			foreach (var trail in mTrailRenderers)
			{
				if (isPaused)
				{
					mTrailRendererTimeCache.Add(trail, trail.time);
					// An infinite time keeps existing trail segments from fading while paused, and
					// the old time is restored on resume.
					trail.time = float.PositiveInfinity;
				}

				if (!isPaused)
				{
					if (trail != null)
					{
						trail.time = mTrailRendererTimeCache[trail];
					}
				}
			}
		}

		private void SetPauseStateOnAnimators(bool isPaused)
		{
			foreach (var animator in mPausedAnimators)
			{
				if (isPaused)
				{
					mAnimatorEnabledCache.Add(animator, animator.enabled);
					// The previous enabled state is cached, so an animator that was already
					// disabled stays disabled after resume.
					animator.enabled = false;
				}
				else
				{
					if (animator != null)
					{
						animator.enabled = mAnimatorEnabledCache[animator];
					}
				}
			}
		}

		private void SetPauseStateOnPausableBehaviours(bool isPaused)
		{
			foreach (var behaviour in mPausableBehaviours)
			{
				behaviour.Pause(isPaused);
			}
		}

		private void SetPauseStateOnParticleSystems(bool isPaused)
		{
			foreach (var behaviour in mPausedParticleSystems)
			{
				if (isPaused)
				{
					behaviour.Pause();
				}
				else
				{
					if (behaviour != null)
					{
						// Play continues a paused system from where it stopped.
						behaviour.Play();
					}
				}
			}
		}

		private void SetPauseStateOnGenericComponents(bool isPaused)
		{
			// The keys are the plugin types filled at pause time, so on resume the lists from that
			// pause go back to the same plugins.
			foreach (var compType in mPausedGenericComponents.Keys)
			{
				var plugin = sPlugins[compType];
				foreach (var comp in mPausedGenericComponents[compType])
				{
					if (comp != null)
					{
						plugin.SetPauseState(comp, isPaused);
					}
				}
			}
		}
	}
}
