using peldador.Cydevex;
using peldador.Cydevex.Sorting;
using peldador.Utils.Pause;
using UnityEngine;
using Xunit;

namespace Cydevex.Tests {
	public class WorldTests : EngineTest {
		static SpriteRenderer Sprite(string name, Vector3 position) {
			var go = new GameObject(name);
			go.transform.position = position;
			return go.AddComponent<SpriteRenderer>();
		}

		[Fact]
		public void SorterDrawsNearerSpritesOnTopAndKeepsMovingOnesInOrder() {
			SpriteRenderer far = Sprite("Far", new Vector3(0, 0, 300));
			SpriteRenderer near = Sprite("Near", new Vector3(0, 0, 100));
			SpriteRenderer top = Sprite("Top", new Vector3(0, 0, 900));
			top.gameObject.AddComponent<AlwaysOnTopSorting>();
			SpriteRenderer floor = Sprite("Floor", new Vector3(0, 20, 0));
			floor.transform.eulerAngles = new Vector3(90, 0, 0);
			new GameObject("Sorter").AddComponent<OrderInLayerSorter>();

			Assert.True(near.sortingOrder > far.sortingOrder);
			Assert.Equal(short.MaxValue, top.sortingOrder);
			Assert.True(floor.sortingOrder < far.sortingOrder);

			SpriteRenderer walker = Sprite("Walker", new Vector3(0, 0, 200));
			walker.gameObject.AddComponent<DynamicLayerSorter>();
			EngineLoop.Step();
			Assert.True(walker.sortingOrder > far.sortingOrder && walker.sortingOrder < near.sortingOrder);
			walker.transform.position = new Vector3(0, 0, 50);
			EngineLoop.Step();
			Assert.True(walker.sortingOrder > near.sortingOrder);
		}

		[Fact]
		public void PausingFreezesTheGroupAndResumingThawsItAndASlowDownGivesTimeBack() {
			OverallPausableBehaviourGroup.Create();
			var body = new GameObject("Body");
			var rigidbody = body.AddComponent<Rigidbody>();
			rigidbody.velocity = new Vector3(100, 0, 0);
			Animator animator = body.AddComponent<Animator>();
			PausableBehaviour pausable = body.AddComponent<PausableBehaviour>();
			EngineLoop.RunSeconds(0.5f);
			float x = body.transform.position.x;
			Assert.True(x > 40);

			PhysicsPauseManager.Instance.Pause();
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal(x, body.transform.position.x);
			Assert.True(pausable.IsPaused);
			Assert.False(animator.enabled);

			PhysicsPauseManager.Instance.Resume();
			EngineLoop.RunSeconds(0.5f);
			Assert.True(body.transform.position.x > x + 40);
			Assert.False(pausable.IsPaused);
			Assert.True(animator.enabled);

			bool finished = false;
			SlowDownManager.Apply(() => finished = true);
			Assert.Equal(0f, Time.timeScale);
			EngineLoop.RunSeconds(0.1f);
			Assert.True(finished);
			Assert.Equal(1f, Time.timeScale);
		}
	}
}
