/*
 * Plays the particle system on unscaled time by stepping it by hand, so it keeps running when
 * Time.timeScale is 0. Play restarts it at time 0. Update then advances it and its children by
 * unscaledDeltaTime until none are alive, and raises Finished once.
 */
using UnityEngine;

namespace peldador.Cydevex.Particles
{
	[RequireComponent(typeof(ParticleSystem))]
	public class UnscaledParticleSystemPlayer : MonoBehaviour
	{
		public delegate void UnscaledParticleSystemPlayerHandler(UnscaledParticleSystemPlayer unscaledParticleSystemPlayer);

		public event UnscaledParticleSystemPlayerHandler Finished;

		private ParticleSystem mParticleSystem;
		private bool mIsPlaying;

		private void Awake()
		{
			mParticleSystem = GetComponent<ParticleSystem>();
		}

		public void Play()
		{
			mParticleSystem.Simulate(0f, true, true);
			mIsPlaying = true;
		}

		private void Update()
		{
			if (mIsPlaying)
			{
				mParticleSystem.Simulate(Time.unscaledDeltaTime, true, false);
				if (!mParticleSystem.IsAlive(true))
				{
					mIsPlaying = false;
					if (Finished != null)
					{
						Finished(this);
					}
				}
			}
		}
	}
}
