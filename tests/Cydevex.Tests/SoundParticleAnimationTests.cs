using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Utils;
using UnityEngine;
using Xunit;

namespace Cydevex.Tests {
	public class SoundParticleAnimationTests : EngineTest {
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
