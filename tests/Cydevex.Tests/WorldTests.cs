using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Water;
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

		/// Sets a serialized field as the scene file would.
		static T Set<T>(T target, string field, object value) {
			for (var type = target.GetType(); type != null; type = type.BaseType) {
				FieldInfo f = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null) { f.SetValue(target, value); return target; }
			}
			throw new System.MissingFieldException(field);
		}

		static AreaDefinition Area(int x, string spawnAlias) {
			var spawnPoint = Set(Set(new SimpleSpawnPoint(), "_alias", spawnAlias), "_position", new Vector3(100, 0, 100));
			return new AreaDefinition(new AreaIdentification(x, x + 1, 1, 2), new[] { spawnPoint }, null);
		}

		/// A level scene as it holds its areas: a tile map two areas wide and one high, their definitions and the objects in them.
		static AreaManager TwoAreasLevel() {
			var tileMapObject = new GameObject("TileMap");
			tk2dTileMap tileMap = tileMapObject.AddComponent<tk2dTileMap>();
			tileMap.data = ScriptableObject.CreateInstance<tk2dTileMapData>();
			tileMap.renderData = new GameObject("RenderData");
			var chunk = new GameObject("Chunk");
			chunk.transform.parent = tileMap.renderData.transform;
			chunk.transform.position = new Vector3(1280, 0, 509);
			chunk.transform.localScale = new Vector3(2560, 0, 1018);
			chunk.AddComponent<MeshRenderer>();
			var manager = new GameObject("AreaManager").AddComponent<AreaManager>();
			Set(manager, "_areaContainer", tileMapObject.AddComponent<Tk2dAreaContainer>());
			Set(manager, "_areaDefinitions", new[] { Area(1, "CHECKPOINT"), Area(2, "CHECKPOINT1") });
			return manager;
		}

		static WaterCoast Coast(float x) {
			var go = new GameObject("WaterCoast");
			go.transform.position = new Vector3(x, 0, 500);
			var sprite = new GameObject("Sprite");
			sprite.transform.SetParent(go.transform, false);
			sprite.AddComponent<MeshRenderer>();
			sprite.AddComponent<Animator>();
			go.AddComponent<AreaObjectLifetimeController>();
			go.AddComponent<PausableBehaviour>();
			return go.AddComponent<WaterCoast>();
		}

		[Fact]
		public void SwitchingAreaSleepsTheOldAreaWakesTheNewAndRestoresItsSnapshot() {
			Animator first = Coast(600).GetComponentInChildren<Animator>();
			Animator second = Coast(1900).GetComponentInChildren<Animator>();
			AreaManager manager = TwoAreasLevel();
			manager.InitializeInCurrentSpawnPoint();

			Area start = manager.CurrentArea, next = manager.GetNeighborhood(start.Identification)[0].Area;
			Assert.Equal(Direction.East, manager.GetNeighborhood(start.Identification)[0].Direction);
			Assert.Equal(new Vector3(99.5f, 0, 99.5f), start.GetCurrentSpawnPoint().NormalizePosition(start));
			Assert.True(first.enabled);
			Assert.Equal("WaterCoast", first.CurrentState);
			Assert.False(second.enabled);
			Assert.False(second.GetComponent<Renderer>().enabled);
			first.Play("Elsewhere");

			bool checkpoint = false;
			manager.CurrentAreaSet += (sender, e) => checkpoint = e.ActivatedCheckpoint;
			next.AwakeObjects();
			start.SleepObjects(next);
			manager.SetCurrentArea(next.Identification, true);
			Assert.Same(next, manager.CurrentArea);
			Assert.True(checkpoint);
			Assert.Equal(1, LoadingManager.Checkpoint);
			Assert.False(first.enabled);
			Assert.True(second.enabled && second.GetComponent<Renderer>().enabled);
			Assert.Equal("WaterCoast", second.CurrentState);

			start.AwakeObjects();
			next.SleepObjects(start);
			manager.SetCurrentArea(start.Identification, true);
			Assert.False(checkpoint);
			Assert.True(first.enabled);
			Assert.Equal("WaterCoast", first.CurrentState);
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
