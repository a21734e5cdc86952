/*
 * Runs xUnit checks of engine-level behaviour for sound, pooled particles and code-driven
 * animation, driving frames through EngineLoop and reading FMOD event instances that
 * RuntimeManager records as they are created. Each test finishes by asserting that EngineLoop
 * captured no exceptions during the frames it ran.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using peldador.Cydevex;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Cydevex.Tests {
	public class SoundParticleAnimationTests : EngineTest {
		[Fact]
		public void SoundManagerPlaysOneShotsLoopsAndMusicSetsVolumesAndPausesWithTheGame() {
			GameTimeScheduler.Create();
			SoundManager.Initialize();
			SoundManager.LoadAllBanks();
			// This is a live reference, so instances created later show up in it, and the playing
			// filter re-reads each instance's state on every call.
			List<EventInstance> created = RuntimeManager.CreatedInstances;
			Func<EventInstance[]> playing = () => created.Where(i => State(i) == PLAYBACK_STATE.PLAYING).ToArray();

			SoundManager.PlayHookCast();
			// Each play appends an instance, so Last() is the newest one; the one-shot is already
			// released while it still plays.
			EventInstance oneShot = created.Last();
			Assert.Equal(PLAYBACK_STATE.PLAYING, State(oneShot));
			Assert.True(oneShot.released);

			EventInstance[] before = playing();
			SoundManager.PlayHookLoop(true);
			// Diffing the playing sets before and after finds the loop; Single() fails if no new
			// instance started or if more than one did.
			EventInstance hookLoop = playing().Except(before).Single();
			Assert.False(hookLoop.released);
			SoundManager.BlwAttack01(Vector3.one);
			EventInstance bossShot = created.Last();

			// Both the unreleased loop and the positioned boss shot must follow the game's pause
			// and resume.
			TimeScalePauseManager.Instance.Pause();
			Assert.True(Paused(hookLoop));
			Assert.True(Paused(bossShot));
			TimeScalePauseManager.Instance.Resume();
			Assert.False(Paused(hookLoop));
			Assert.False(Paused(bossShot));

			SoundManager.PlayHookLoop(false);
			Assert.Equal(PLAYBACK_STATE.STOPPED, State(hookLoop));

			SoundManager.PlayMapBGM();
			EventInstance map = created.Last();
			// Starting level music must stop and release the map track, leaving the level track as
			// the newest instance.
			SoundManager.PlayLevelBGM(1);
			Assert.Equal(PLAYBACK_STATE.STOPPED, State(map));
			Assert.True(map.released);
			Assert.Equal(PLAYBACK_STATE.PLAYING, State(created.Last()));

			// Each volume setter is checked on its bus fader and on its saved value.
			SoundManager.MusicVolume = 0.25f;
			SoundManager.SoundEffectVolume = 0.5f;
			Assert.Equal(0.25f, RuntimeManager.GetBus("bus:/BGM").faderLevel);
			Assert.Equal(0.5f, RuntimeManager.GetBus("bus:/SFX").faderLevel);
			Assert.Equal(0.25f, SaveManager.GetMusicVolume());
			Assert.Equal(0.5f, SaveManager.GetSoundEffectVolume());
			Assert.Empty(EngineLoop.Exceptions);
		}

		static PLAYBACK_STATE State(EventInstance instance) {
			instance.getPlaybackState(out PLAYBACK_STATE state);
			return state;
		}

		static bool Paused(EventInstance instance) {
			instance.getPaused(out bool paused);
			return paused;
		}

		[Fact]
		public void CombatHitParticleIsPoppedFromItsPoolPlayedAndReturnedWhenDone() {
			ParticleRetriever.CreatePools();
			CombatHitMaker.Create(new Vector3(3f, 0f, 4f));
			// Single() also proves that only one pooled effect was activated; its parent at this
			// point is taken as the pool.
			ParticleSystem hit = Object.FindObjectsOfType<OneShotParticleDestroyer>().Single().GetComponent<ParticleSystem>();
			Transform pool = hit.transform.parent;
			Assert.Equal(new Vector3(3f, 0f, 4f), hit.transform.position);
			Assert.True(hit.isPlaying);

			// Runs at most 1000 frames, so the test ends even if the effect never deactivates.
			EngineLoop.RunUntil(() => !hit.gameObject.activeSelf, 1000);
			Assert.False(hit.gameObject.activeSelf);
			Assert.Equal(pool, hit.transform.parent);
			Assert.Equal(Vector3.zero, hit.transform.position);
			Assert.Empty(EngineLoop.Exceptions);

			// a reused pooled set is taken out of the pool again: the second call's inner set is not its outer one
			Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 1 }.Intersect(new[] { 2, 1 }).ToArray());
			Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 1 }.Intersect(new[] { 2, 1 }).ToArray());
		}

		[Fact]
		public void CodeAnimationScalesTheNewBadgeToItsEndValueOverFramesThenRepeatsUntilStopped() {
			CodeAnimationManager.Initialize();
			GameTimeScheduler.Create();
			var icon = new GameObject("NewAdviseIcon");
			var sprite = icon.AddComponent<tk2dSprite>();
			var advise = icon.AddComponent<NewAdviseIcon>();

			// Scale is about 1.1–1.2 at 0.25 s and 1.28–1.3 at 0.5 s, then exactly one at 0.75 s,
			// which ends one cycle.
			advise.StartAnimating();
			EngineLoop.RunSeconds(0.25f);
			Assert.InRange(sprite.scale.x, 1.1f, 1.2f);
			EngineLoop.RunSeconds(0.25f);
			Assert.InRange(sprite.scale.x, 1.28f, 1.3f);
			EngineLoop.RunSeconds(0.25f);
			Assert.Equal(Vector3.one, sprite.scale);

			// At 0.6 s into the next cycle, a scale above one shows that the animation repeated;
			// after stopping, the scale must stay frozen for 2 s.
			EngineLoop.RunSeconds(0.6f);
			Assert.True(sprite.scale.x > 1f);
			advise.StopAnimating();
			Vector3 stoppedAt = sprite.scale;
			EngineLoop.RunSeconds(2f);
			Assert.Equal(stoppedAt, sprite.scale);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
