/*
 * Runs level-wide behaviour on the engine loop. EnterLevel builds Level_1_3 with its start object,
 * camera, sorter, an armorfish, the two-area map and the fisher at the current spawn point. The
 * facts then check damage and status effects, camera bounds, hearts, area switching with its
 * snapshot restore, sprite sorting and pausing. The sorting and pausing facts skip EnterLevel and
 * build only the objects they need.
 */
using System.Linq;
using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex.Views;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Water;
using peldador.Utils.Pause;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Cydevex.Tests {
	public class WorldTests : EngineTest {
		/// <summary>
		/// A bare sprite at the given position; the sorter orders sprites like it by their depth.
		/// </summary>
		static SpriteRenderer Sprite(string name, Vector3 position) {
			var go = new GameObject(name);
			go.transform.position = position;
			return go.AddComponent<SpriteRenderer>();
		}

		static AreaDefinition Area(int x, int width, string spawnAlias) {
			// Each area is identified by x to x + width and 1 to 3, with one spawn point under the
			// given alias at 100, 0, 100. NormalizePosition turns that into 99.5, 0, 99.5 in the
			// first area.
			var spawnPoint = Set(Set(new SimpleSpawnPoint(), "_alias", spawnAlias), "_position", new Vector3(100, 0, 100));
			return new AreaDefinition(new AreaIdentification(x, x + width, 1, 3), new[] { spawnPoint }, null);
		}

		/// A level scene's areas: a tile map of three screens by two, a first area two screens wide and a second one beside it.
		static AreaManager TwoAreasLevel() {
			var tileMapObject = new GameObject("TileMap");
			tk2dTileMap tileMap = tileMapObject.AddComponent<tk2dTileMap>();
			tileMap.data = ScriptableObject.CreateInstance<tk2dTileMapData>();
			tileMap.renderData = new GameObject("RenderData");
			var chunk = new GameObject("Chunk");
			chunk.transform.parent = tileMap.renderData.transform;
			// Centred at 1920 and 1018 with a scale of 3840 by 2036, the chunk spans x 0 to 3840
			// and z 0 to 2036.
			chunk.transform.position = new Vector3(1920, 0, 1018);
			chunk.transform.localScale = new Vector3(3840, 0, 2036);
			chunk.AddComponent<MeshRenderer>();
			var manager = new GameObject("AreaManager").AddComponent<AreaManager>();
			Set(manager, "_areaContainer", tileMapObject.AddComponent<Tk2dAreaContainer>());
			// The first area covers 1 to 3 and the second 3 to 4, east of it; the CHECKPOINT1
			// alias belongs to the second area.
			Set(manager, "_areaDefinitions", new[] { Area(1, 2, "CHECKPOINT"), Area(3, 1, "CHECKPOINT1") });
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

		/// The level scene opened as the player opens it (its start object boots every system), its camera (with the checkpoint
		/// indicator, awake before the areas are set up) and sorter, its areas and an armorfish in them, and the fisher that Level
		/// instantiates at the current spawn point.
		static MainCharacter EnterLevel(out SimpleFishEnemy armorfish) {
			SceneManager.SetActiveSceneName("Level_1_3");
			new GameObject("Start").AddComponent<StartScript>();
			var camera = new GameObject("Camera").AddComponent<Camera>();
			// An orthographic size of 360 gives a view 720 units high.
			camera.orthographicSize = 360;
			camera.gameObject.AddComponent<CameraShaker>();
			camera.gameObject.AddComponent<GameCamera>();
			new GameObject("Sorter").AddComponent<OrderInLayerSorter>();
			// The armorfish is placed at x 1000 before the areas are built.
			armorfish = Object.Instantiate(Resources.Load<SimpleFishEnemy>("Prefabs/Enemies/SimpleFish"), new Vector3(1000, 0, 600), Quaternion.identity);
			AreaManager manager = TwoAreasLevel();
			var indicator = new GameObject("CheckpointIndicator", typeof(tk2dSprite), typeof(tk2dTextMesh));
			// The camera test finds the indicator by this name under the camera.
			indicator.transform.SetParent(camera.transform, false);
			Set(indicator.AddComponent<CheckpointScreenIndicator>(), "_arabesco", indicator.GetComponent<tk2dSprite>(), "_text", indicator.GetComponent<tk2dTextMesh>());
			manager.InitializeInCurrentSpawnPoint();
			MainCharacter fisher = Object.Instantiate(Resources.Load<MainCharacter>("Prefabs/MainCharacter"));
			// The spawn point is normalised into the current area. One step lets the fisher and
			// the camera take up their places.
			fisher.transform.position = manager.CurrentArea.GetCurrentSpawnPoint().NormalizePosition(manager.CurrentArea);
			EngineLoop.Step();
			return fisher;
		}

		[Fact]
		public void ACharacterIsHurtKnockedBackStunnedPoisonedAndDiesAtZeroLife() {
			MainCharacter fisher = EnterLevel(out SimpleFishEnemy armorfish);
			Character fish = armorfish;
			int lifeChanges = 0, damages = 0, deaths = 0;
			fish.LifeChanged += c => lifeChanges++;
			fish.DamageTook += c => damages++;
			fish.Death += c => deaths++;
			float distance = Vector3.Distance(fish.Position, fisher.Position);

			// Traced: each hit deals 1, and two hits kill, giving two life changes and one death.
			// The first hit leaves 1, sets Damaged and stops internal updates. By 0.4 s the fish
			// is knocked more than 100 further off, and by 0.9 s it patrols again.
			Assert.True(fish.OnCharacterHit(fisher.transform, fisher.SceneColliderContainer.Collider, 1, null, true));
			Assert.Equal(1, fish.CurrentLife);
			Assert.Equal("Damaged", fish.StateMachine.CurrentState);
			Assert.False(fish.CanUpdateInternally);
			EngineLoop.RunSeconds(0.4f);
			Assert.True(Vector3.Distance(fish.Position, fisher.Position) > distance + 100);
			Assert.False(fish.CanUpdateInternally);
			EngineLoop.RunSeconds(0.5f);
			Assert.True(fish.CanUpdateInternally);
			Assert.Equal("Patrolling", fish.StateMachine.CurrentState);

			float speed = armorfish.PatrolMovementSpeed;
			// A 1 s poison on channel B halves the patrol speed and tints the sprite, keeping blue
			// at 1 and lowering red. At 1.1 s it has worn off and the sprite is white.
			fish.ApplyTemporaryPoisonEffect(1f, SingleChannelForceComponent.B);
			SpriteRenderer body = fish.GetComponentInChildren<SpriteRenderer>();
			Assert.True(fish.IsPoisoned);
			Assert.Equal(speed / 2, armorfish.PatrolMovementSpeed);
			Assert.Equal(1f, body.color.b);
			Assert.True(body.color.r < 1f);
			EngineLoop.RunSeconds(1.1f);
			Assert.False(fish.IsPoisoned);
			Assert.Equal(Color.white, body.color);

			// A further hit on the dead fish returns false and raises no event, so the counts end
			// at 2, 2 and 1.
			Assert.True(fish.OnCharacterHit(fisher.transform, fisher.SceneColliderContainer.Collider, 1));
			Assert.True(fish.IsDead);
			Assert.Equal("Dead", fish.StateMachine.CurrentState);
			Assert.False(fish.OnCharacterHit(fisher.transform, fisher.SceneColliderContainer.Collider, 1));
			Assert.Equal((2, 2, 1), (lifeChanges, damages, deaths));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TheCameraFollowsTheFisherInsideTheAreaBoundsAndEnteringACheckpointAreaShowsTheIndicator() {
			MainCharacter fisher = EnterLevel(out _);
			Transform camera = GameCamera.Instance.transform;
			// The camera starts at x 639.5 with the fisher near x 100. It follows him to 1500, and
			// with him at 2500 it stays between 1919 and 1919.5.
			Assert.Equal(639.5f, camera.position.x, 1);
			fisher.transform.position = new Vector3(1500, 0, 1000);
			EngineLoop.RunSeconds(2f);
			Assert.InRange(camera.position.x, 1499f, 1501f);
			fisher.transform.position = new Vector3(2500, 0, 1000);
			EngineLoop.RunSeconds(2f);
			Assert.InRange(camera.position.x, 1919f, 1919.5f);
			GameObject indicator = camera.Find("CheckpointIndicator").gameObject;
			Assert.False(indicator.activeSelf);
			// Walking right takes him into the second area, which shows the indicator and makes
			// checkpoint 1 current.
			Input.SetKey(KeyCode.RightArrow, true);
			Assert.True(EngineLoop.RunUntil(() => indicator.activeSelf, 300));
			Assert.Equal(1, LoadingManager.Checkpoint);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void HeartsFollowTheFishersLife() {
			MainCharacter fisher = EnterLevel(out _);
			var heart = new GameObject("Heart");
			// The single template heart is 40 wide and the spacing is 10. After a step the
			// container has made four hearts, all full.
			heart.AddComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
			heart.AddComponent<Animator>();
			heart.AddComponent<Image>();
			Set(Set(heart.AddComponent<Heart>(), "_fullSprite", new Sprite()), "_emptySprite", new Sprite());
			Set(Set(new GameObject("Hearts").AddComponent<HeartContainer>(), "_heart", heart.GetComponent<Heart>()), "_spacingBetweenItems", 10);
			EngineLoop.Step();
			Heart[] hearts = Object.FindObjectsOfType<Heart>();
			Assert.Equal(4, hearts.Length);
			Assert.All(hearts, h => Assert.True(h.IsFull));

			var enemy = new GameObject("Enemy");
			enemy.transform.position = fisher.Position + new Vector3(50, 0, 0);
			// An enemy 50 to the fisher's right hits him for 1, leaving three hearts full.
			fisher.OnCharacterHit(enemy.transform, enemy.AddComponent<BoxCollider>(), 1);
			Assert.Equal(3, hearts.Count(h => h.IsFull));
			Heart lost = hearts.Single(h => !h.IsFull);
			// Each heart is offset 40 + 10 = 50 from the last, so the fourth, at index 3, sits at
			// x 150.
			Assert.Equal(3 * 50f, lost.Position.x);
			Assert.Equal("Losing", lost.GetComponent<Animator>().CurrentState);

			// Collecting a heart fills the lost one again and plays HeartRecovering.
			fisher.OnHeartCollected();
			Assert.All(hearts, h => Assert.True(h.IsFull));
			Assert.Equal("HeartRecovering", lost.GetComponent<Animator>().CurrentState);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void SwitchingAreaSleepsTheOldAreaWakesTheNewAndRestoresItsSnapshot() {
			// The two coasts are built at x 600 and 3200 before EnterLevel. The first area's coast
			// animates at start, while the other's animator and renderer are off.
			Animator first = Coast(600).GetComponentInChildren<Animator>();
			Animator second = Coast(3200).GetComponentInChildren<Animator>();
			MainCharacter fisher = EnterLevel(out SimpleFishEnemy armorfish);
			AreaManager manager = AreaManager.Instance;

			// The first neighbour of the start area is the second area, to the east.
			Area start = manager.CurrentArea, next = manager.GetNeighborhood(start.Identification)[0].Area;
			Assert.Equal(Direction.East, manager.GetNeighborhood(start.Identification)[0].Direction);
			Assert.Equal(new Vector3(99.5f, 0, 99.5f), start.GetCurrentSpawnPoint().NormalizePosition(start));
			Assert.True(first.enabled);
			Assert.Equal("WaterCoast", first.CurrentState);
			Assert.False(second.enabled);
			Assert.False(second.GetComponent<Renderer>().enabled);
			// The first coast is put in another state and the armorfish is killed by a hit of 2.
			// Both changes to the first area are checked again on return.
			first.Play("Elsewhere");
			armorfish.OnCharacterHit(fisher.transform, fisher.SceneColliderContainer.Collider, 2, null, true, null);
			Assert.False(armorfish.gameObject.activeSelf);

			bool checkpoint = false;
			// Records, on each area change, whether a checkpoint was activated: true going east,
			// false coming back.
			manager.CurrentAreaSet += (sender, e) => checkpoint = e.ActivatedCheckpoint;
			// From x 2400, walking right crosses into the second area. The first coast's animator
			// is then disabled, and the second's is enabled and rendering.
			fisher.transform.position = new Vector3(2400, 0, 600);
			Input.SetKey(KeyCode.RightArrow, true);
			Assert.True(EngineLoop.RunUntil(() => manager.CurrentArea == next, 300));
			Input.SetKey(KeyCode.RightArrow, false);
			Assert.True(checkpoint);
			Assert.Equal(1, LoadingManager.Checkpoint);
			Assert.False(first.enabled);
			Assert.True(second.enabled && second.GetComponent<Renderer>().enabled);
			Assert.Equal("WaterCoast", second.CurrentState);

			// Back in the first area, the coast is in WaterCoast again rather than Elsewhere. The
			// armorfish is active and alive at 1000, 0, 600 with life 2.
			Input.SetKey(KeyCode.LeftArrow, true);
			Assert.True(EngineLoop.RunUntil(() => manager.CurrentArea == start, 300));
			Input.SetKey(KeyCode.LeftArrow, false);
			Assert.False(checkpoint);
			Assert.True(first.enabled);
			Assert.Equal("WaterCoast", first.CurrentState);
			Assert.True(armorfish.gameObject.activeSelf && !armorfish.IsDead);
			Assert.Equal((new Vector3(1000, 0, 600), 2), (armorfish.Position, armorfish.CurrentLife));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void SorterDrawsNearerSpritesOnTopAndKeepsMovingOnesInOrder() {
			// Lower z draws on top: near at 100 outranks far at 300. AlwaysOnTopSorting pins top
			// at short.MaxValue despite its z of 900. The floor, turned 90 degrees on x, sorts
			// below far.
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
			// A DynamicLayerSorter re-sorts on each step. At z 200 the walker falls between far
			// and near, and at z 50 it goes above near.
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
			// At 100 units per second, 0.5 s of running moves the body past x 40.
			rigidbody.velocity = new Vector3(100, 0, 0);
			Animator animator = body.AddComponent<Animator>();
			PausableBehaviour pausable = body.AddComponent<PausableBehaviour>();
			ParticleSystem smoke = body.AddComponent<ParticleSystem>(), spent = new GameObject("Spent").AddComponent<ParticleSystem>();
			// Spent is stopped before the pause; after the resume it stays stopped while smoke
			// plays.
			spent.Stop();
			EngineLoop.RunSeconds(0.5f);
			float x = body.transform.position.x;
			Assert.True(x > 40);

			// Pausing physics holds the body's position, marks the PausableBehaviour paused and
			// disables the Animator until Resume.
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
			Assert.True(smoke.isPlaying);
			Assert.False(spent.isPlaying);

			bool finished = false;
			// Apply drops timeScale to 0 at once. Within 0.1 s of engine time it calls back and
			// timeScale is 1 again.
			SlowDownManager.Apply(() => finished = true);
			Assert.Equal(0f, Time.timeScale);
			EngineLoop.RunSeconds(0.1f);
			Assert.True(finished);
			Assert.Equal(1f, Time.timeScale);
		}
	}
}
