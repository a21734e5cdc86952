using peldador.Cydevex.Sorting;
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
	}
}
