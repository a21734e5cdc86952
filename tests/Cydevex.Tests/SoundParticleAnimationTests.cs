using peldador.Cydevex.Particles;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Cydevex.Tests {
	public class SoundParticleAnimationTests : EngineTest {
		[Fact]
		public void CombatHitParticleIsPoppedFromItsPoolPlayedAndReturnedWhenDone() {
			ParticleRetriever.CreatePools();
			CombatHitMaker.Create(new Vector3(3f, 0f, 4f));
			ParticleSystem hit = Object.FindObjectsOfType<OneShotParticleDestroyer>().Single().GetComponent<ParticleSystem>();
			Transform pool = hit.transform.parent;
			Assert.Equal(new Vector3(3f, 0f, 4f), hit.transform.position);
			Assert.True(hit.isPlaying);

			EngineLoop.RunUntil(() => !hit.gameObject.activeSelf, 1000);
			Assert.False(hit.gameObject.activeSelf);
			Assert.Equal(pool, hit.transform.parent);
			Assert.Equal(Vector3.zero, hit.transform.position);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void CodeAnimationScalesTheNewBadgeToItsEndValueOverFramesThenRepeatsUntilStopped() {
			CodeAnimationManager.Initialize();
			GameTimeScheduler.Create();
			var icon = new GameObject("NewAdviseIcon");
			var sprite = icon.AddComponent<tk2dSprite>();
			var advise = icon.AddComponent<NewAdviseIcon>();

			advise.StartAnimating();
			EngineLoop.RunSeconds(0.25f);
			Assert.InRange(sprite.scale.x, 1.1f, 1.2f);
			EngineLoop.RunSeconds(0.25f);
			Assert.InRange(sprite.scale.x, 1.28f, 1.3f);
			EngineLoop.RunSeconds(0.25f);
			Assert.Equal(Vector3.one, sprite.scale);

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
