using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex.HookPullable;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.Objects;
using peldador.Cydevex.Weapons;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Traps;
using peldador.Cydevex.Effects;
using peldador.Cydevex.Views;
using peldador.Cydevex.Views.LayerSystemViews;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cydevex.Tests {
	public class FisherTests : EngineTest {
		/// Sets a serialized field as the scene file would.

		/// Level 1-2 as its scene holds it: the boot object, the game camera, one area on a floor tile map
		/// (tiles of 64, slime on the given columns of row 5) and the Level, which brings the fisher in.
		static MainCharacter Level(System.Action placeObjects = null, params int[] slimeColumns) {
			SceneManager.SetActiveSceneName("Level1_2");
			new GameObject("StartScript").AddComponent<StartScript>();
			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.transform.position = new Vector3(0, 1000, 0);
			camera.AddComponent<Camera>().orthographicSize = 400;
			camera.AddComponent<CameraShaker>();
			camera.AddComponent<GameCamera>();

			var floor = new GameObject("TileMap");
			floor.transform.eulerAngles = new Vector3(90, 0, 0);
			tk2dTileMap tileMap = floor.AddComponent<tk2dTileMap>();
			tileMap.data = ScriptableObject.CreateInstance<tk2dTileMapData>();
			tileMap.data.tileSize = new Vector3(64, 64, 1);
			tileMap.data.tileInfo = new[] { new tk2dRuntime.TileMap.TileInfo { intVal = (int)GroundType.Grass }, new tk2dRuntime.TileMap.TileInfo { intVal = (int)GroundType.Slime } };
			for (int x = 0; x < 20; x++) for (int y = 0; y < 16; y++) tileMap.SetTile(x, y, 0, System.Array.IndexOf(slimeColumns, x) >= 0 && y == 5 ? 1 : 0);
			tileMap.renderData = new GameObject("RenderData");
			var chunk = new GameObject("Chunk");
			chunk.transform.parent = tileMap.renderData.transform;
			chunk.transform.position = new Vector3(608, 0, 477);
			chunk.transform.localScale = new Vector3(1280, 0, 1018);
			chunk.AddComponent<MeshRenderer>();
			var spawn = Set(Set(new SimpleSpawnPoint(), "_alias", "CHECKPOINT"), "_position", new Vector3(200, 0, 352));
			var areaManager = new GameObject("AreaManager").AddComponent<AreaManager>();
			Set(areaManager, "_areaContainer", floor.AddComponent<Tk2dAreaContainer>());
			Set(areaManager, "_areaDefinitions", new[] { new AreaDefinition(new AreaIdentification(1, 2, 1, 2), new[] { spawn }, null) });

			new GameObject("Sorter").AddComponent<OrderInLayerSorter>();
			if (placeObjects != null) placeObjects();
			new GameObject("Level").AddComponent<Level>();
			EngineLoop.Step();
			return MainCharacter.Instance;
		}

		/// A scene object not yet awake: its components and fields are set before it wakes, as when its scene loads.
		static GameObject Asleep(string name, Vector3 position, params System.Type[] components) {
			var go = new GameObject(name);
			go.SetActive(false);
			go.transform.position = position;
			foreach (System.Type type in components) go.AddComponent(type);
			return go;
		}

		static T Place<T>(string prefab, Vector3 position) where T : Component {
			return ((GameObject)Object.Instantiate(Resources.Load(prefab), position, Quaternion.identity)).GetComponent<T>();
		}

		/// The physics' part: when a trigger overlaps another collider, the receiver (the trigger's object or its rigidbody's) is told.
		static bool Touch(Component receiver, Collider trigger, Collider other) {
			if (!trigger.enabled || !trigger.bounds.Intersects(other.bounds)) return false;
			receiver.SendMessage("OnTriggerEnter", other);
			return true;
		}

		/// The physics' part for solid colliders: the receiver is told of the collision with the other collider.
		static bool Collide(Component receiver, Collider own, Collider other) {
			if (!own.enabled || !own.bounds.Intersects(other.bounds)) return false;
			receiver.SendMessage("OnCollisionEnter", new Collision(other));
			return true;
		}

		static void Press(KeyCode key) {
			Input.SetKey(key, true);
			EngineLoop.Step();
			Input.SetKey(key, false);
		}

		static Player Gamepad() {
			ReInput.Connect(new Joystick("Gamepad"));
			return ReInput.players.GetPlayer(0);
		}

		/// Aims right with the right stick, then releases the aim button: the fisher casts.
		static void CastRight(Player pad) {
			pad.SetAxis(RewiredConsts.Action.HORIZONTAL_FISHING, 1f);
			pad.SetButton(RewiredConsts.Action.AIM_BUTTON, true);
			EngineLoop.Step();
			pad.SetButton(RewiredConsts.Action.AIM_BUTTON, false);
			EngineLoop.Step();
			pad.SetAxis(RewiredConsts.Action.HORIZONTAL_FISHING, 0f);
		}

		/// Runs until the cast hook reaches the collider; the hook's trigger then touches it.
		static void HookReaches(Collider target) {
			Assert.True(EngineLoop.RunUntil(() => {
				Hook hook = Object.FindObjectOfType<Hook>();
				return hook != null && Touch(hook, hook.ColliderProjector.CreatedCollider, target);
			}, 120));
		}

		[Fact]
		public void RightArrowRunsTheFisherRightWithAccelerationReleasingBrakesAndTheTouchStickRunsHimBack() {
			MainCharacter fisher = Level();
			Vector3 start = fisher.Position;
			Assert.Equal(new Vector3(168, 0, 320), start);

			Input.SetKey(KeyCode.RightArrow, true);
			Assert.True(EngineLoop.RunUntil(() => fisher.Velocity.x > 0f, 3));
			Assert.True(fisher.Velocity.x < 300f);
			EngineLoop.RunSeconds(0.2f);
			Assert.Equal(300f, fisher.Velocity.x, 1);
			Assert.True(fisher.Position.x > start.x + 40);
			Assert.Equal(Direction.East, fisher.CurrentLookingDirection);

			Input.SetKey(KeyCode.RightArrow, false);
			Assert.True(EngineLoop.RunUntil(() => fisher.Velocity.x < 300f, 3));
			Assert.True(fisher.Velocity.x > 0f);
			EngineLoop.RunSeconds(0.2f);
			Assert.Equal(Vector3.zero, fisher.Velocity);

			CnControls.CnInputManager.SetAxis("Horizontal", -1f);
			Assert.True(EngineLoop.RunUntil(() => fisher.Velocity.x < 0f, 3));
			Assert.Equal(Direction.West, fisher.CurrentLookingDirection);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void AttackSlashesTheRodAndTheSlashedEnemyTakesDamageAndTheStunnerRodsShockwaveStunsAnEnemyInItsReach() {
			SimpleFishEnemy fish = null, reached = null;
			MainCharacter fisher = Level(() => {
				fish = Place<SimpleFishEnemy>("Prefabs/Enemies/SimpleFish", new Vector3(250, 0, 320));
				reached = Place<SimpleFishEnemy>("Prefabs/Enemies/SimpleFish", new Vector3(300, 0, 320));
			});
			int life = fish.CurrentLife;
			FishingRodSlasher slasher = fisher.FishingRod.Slasher;

			Press(KeyCode.Space);
			Assert.True(slasher.IsSlashing);
			Collider blade = slasher.GetComponent<ColliderProjector>().CreatedCollider;
			Assert.False(Touch(slasher, blade, fish.CombatColliderContainer.Collider));
			EngineLoop.RunSeconds(0.12f);
			Assert.True(Touch(slasher, blade, fish.CombatColliderContainer.Collider));
			Assert.Equal(life - 1, fish.CurrentLife);
			Assert.Equal("Damaged", fish.StateMachine.CurrentState.ToString());

			Assert.True(EngineLoop.RunUntil(() => !slasher.IsSlashing, 60));

			InventoryManager.Datasource.SelectedFishingRodSkin = FishingRodSkins.Stunner;
			Press(KeyCode.Space);
			Assert.True(EngineLoop.RunUntil(() => {
				SlashEffect wave = Object.FindObjectOfType<SlashEffect>();
				return wave != null && Touch(wave, wave.SceneCollider, reached.CombatColliderContainer.Collider);
			}, 30));
			Assert.True(EngineLoop.RunUntil(() => reached.StateMachine.CurrentState.ToString() == "Stunned", 60));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void CastHookPullsABoxToTheFisherAndCarriesTheFisherToAnAnchor() {
			PushableBox box = null;
			Anchor anchor = null;
			MainCharacter fisher = Level(() => {
				GameObject boxObject = Asleep("Box", new Vector3(400, 0, 320), typeof(Rigidbody), typeof(BoxCollider));
				boxObject.GetComponent<BoxCollider>().size = new Vector3(60, 60, 60);
				var tilemapCollider = new GameObject("TilemapCollider", typeof(BoxCollider));
				tilemapCollider.transform.SetParent(boxObject.transform, false);
				box = Set(boxObject.AddComponent<PushableBox>(), "_tilemapColliderObj", tilemapCollider);
				boxObject.SetActive(true);
				GameObject anchorObject = Asleep("Anchor", new Vector3(580, 0, 320), typeof(BoxCollider));
				anchorObject.GetComponent<BoxCollider>().size = new Vector3(60, 20, 60);
				anchorObject.transform.SetParent(new GameObject("Hatch").transform, true);
				anchor = anchorObject.AddComponent<Anchor>();
				anchorObject.SetActive(true);
			});
			Player pad = Gamepad();

			CastRight(pad);
			LineRenderer line = fisher.FishingRod.transform.Find("HookLine").GetComponent<LineRenderer>();
			Assert.True(EngineLoop.RunUntil(() => line.positionCount == 20, 30));
			HookReaches(box.GetComponent<Collider>());
			Assert.True(EngineLoop.RunUntil(() => !fisher.FishingRod.IsFishing, 300));
			Assert.True((box.transform.position - fisher.Position).magnitude < 100f);
			Assert.Null(Object.FindObjectOfType<Hook>());

			Character arrived = null;
			anchor.Arrived += (a, character) => arrived = character;
			CastRight(pad);
			HookReaches(anchor.GetComponent<Collider>());
			Assert.True(fisher.IsTravellingWithHook);
			Assert.True(EngineLoop.RunUntil(() => !fisher.FishingRod.IsFishing, 300));
			Assert.Same(fisher, arrived);
			Assert.Equal(580f, fisher.Position.x, 0);

			var wall = new GameObject("Wall", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Scene") };
			wall.transform.position = new Vector3(800, 0, 320);
			wall.GetComponent<BoxCollider>().size = new Vector3(60, 200, 60);
			CastRight(pad);
			Hook hook = null;
			Assert.True(EngineLoop.RunUntil(() => (hook = Object.FindObjectOfType<Hook>()) != null && Collide(hook, hook.transform.Find("SceneCollider").GetComponent<Collider>(), wall.GetComponent<Collider>()), 120));
			Assert.Equal(HookMode.ReturningEmpty, hook.CurrentMode);
			Assert.Null(hook.PulledElement);
			Assert.True(EngineLoop.RunUntil(() => !fisher.FishingRod.IsFishing, 300));
			Assert.Equal(580f, fisher.Position.x, 0);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void SlimeGroundPoisonsAndSlowsTheFisherWhileHeIsOnIt() {
			MainCharacter fisher = Level(() => {
				GameObject puddle = Asleep("SlimyGround", new Vector3(640, 0, 320), typeof(BoxCollider));
				puddle.GetComponent<BoxCollider>().size = new Vector3(100, 20, 100);
				puddle.transform.SetParent(new GameObject("SlimePuddle").transform, true);
				puddle.AddComponent<SlimyGround>();
				puddle.SetActive(true);
			}, 5, 6);
			SlimyGround puddleGround = Object.FindObjectOfType<SlimyGround>();
			Input.SetKey(KeyCode.RightArrow, true);

			Assert.True(EngineLoop.RunUntil(() => fisher.IsPoisoned, 60));
			Assert.InRange(fisher.Position.x, 288f, 352f);
			Assert.True(fisher.IsInSlimyGround);
			EngineLoop.RunSeconds(0.1f);
			Assert.Equal(150f, fisher.Velocity.x, 1);
			Assert.True(EngineLoop.RunUntil(() => !fisher.IsPoisoned, 60));
			Assert.InRange(fisher.Position.x, 416f, 480f);
			Assert.True(EngineLoop.RunUntil(() => Touch(puddleGround, puddleGround.GetComponent<Collider>(), fisher.SceneColliderContainer.Collider), 60));
			Assert.True(fisher.IsPoisoned);
			Assert.True(EngineLoop.RunUntil(() => !fisher.IsPoisoned, 60));
			Assert.True(fisher.Position.x > 680f);
			Assert.Empty(EngineLoop.Exceptions);
		}

		static CollectableHeart Heart(Transform parent, Vector3 position) {
			GameObject heart = Asleep("Heart", position, typeof(SphereCollider));
			heart.GetComponent<SphereCollider>().isTrigger = true;
			heart.GetComponent<SphereCollider>().radius = 40;
			heart.transform.SetParent(parent, true);
			new GameObject("Art", typeof(Animator)).transform.SetParent(heart.transform, false);
			return heart.AddComponent<CollectableHeart>();
		}

		[Fact]
		public void AHitTakesALifeAndBlinksTheFisherInvulnerableAHeartRefillsAndDeathReloadsTheLevel() {
			CollectableHeart heart = null;
			MainCharacter fisher = Level(() => { heart = Heart(null, new Vector3(300, 0, 320)); heart.gameObject.SetActive(true); });
			Collider enemy = new GameObject("Enemy", typeof(BoxCollider)).GetComponent<Collider>();
			enemy.transform.position = new Vector3(250, 0, 320);
			SpriteRenderer body = fisher.GetComponentInChildren<SpriteRenderer>();

			Assert.True(fisher.OnCharacterHit(enemy.transform, enemy, 1));
			Assert.Equal(3, fisher.CurrentLife);
			Assert.True(EngineLoop.RunUntil(() => !body.enabled, 20) && EngineLoop.RunUntil(() => body.enabled, 20));
			Assert.False(fisher.OnCharacterHit(enemy.transform, enemy, 1));
			Assert.Equal(3, fisher.CurrentLife);
			EngineLoop.RunSeconds(1.5f);
			Assert.True(body.enabled);

			Input.SetKey(KeyCode.RightArrow, true);
			Assert.True(EngineLoop.RunUntil(() => Touch(heart, heart.GetComponent<Collider>(), fisher.CombatColliderContainer.Collider), 120));
			Assert.Equal(4, fisher.CurrentLife);
			EngineLoop.Step();
			Assert.True(heart == null);

			Assert.True(fisher.OnCharacterHit(enemy.transform, enemy, 4));
			Assert.True(fisher.IsDead);
			string reloaded = null;
			SceneManager.activeSceneChanged += (from, to) => reloaded = to.name;
			fisher.GetComponentInChildren<MainCharacterAnimationBridge>().OnDeath();
			Assert.True(EngineLoop.RunUntil(() => reloaded != null, 600));
			Assert.Equal("Level1_2", reloaded);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TinyFishFliesToTheTargetTheFisherFoundAndComesBackWhenItsObjectiveIsDone() {
			TinyFishHighlightable_Heart target = null;
			MainCharacter fisher = Level(() => {
				GameObject spot = Asleep("HeartSpot", new Vector3(500, 0, 320));
				GameObject trigger = new GameObject("HighlightTrigger", typeof(BoxCollider), typeof(ColliderBroadcaster));
				trigger.GetComponent<BoxCollider>().size = new Vector3(300, 50, 300);
				trigger.GetComponent<BoxCollider>().isTrigger = true;
				trigger.transform.SetParent(spot.transform, false);
				Heart(spot.transform, spot.transform.position).gameObject.SetActive(true);
				target = Set(spot.AddComponent<TinyFishHighlightable_Heart>(), "_highlightTriggerObject", trigger);
				spot.SetActive(true);
			});
			TinyFlyingFish tinyFish = Object.FindObjectOfType<TinyFlyingFish>();
			Collider trigger = target.GetComponentInChildren<ColliderBroadcaster>().GetComponent<Collider>();
			Assert.Null(tinyFish.transform.parent);
			EngineLoop.RunSeconds(1f);
			Assert.True((tinyFish.transform.position - fisher.Position).magnitude < 300f);

			Input.SetKey(KeyCode.RightArrow, true);
			Assert.True(EngineLoop.RunUntil(() => Touch(trigger, trigger, fisher.CombatColliderContainer.Collider), 60));
			Input.SetKey(KeyCode.RightArrow, false);
			GameObject balloon = tinyFish.transform.Find("Balloon").gameObject;
			Assert.True(EngineLoop.RunUntil(() => balloon.activeSelf, 300));
			Assert.True((tinyFish.transform.position - (target.transform.position + new Vector3(0, 185, 0))).magnitude < 20f);

			CastRight(Gamepad());
			HookReaches(target.GetComponentInChildren<CollectableHeart>().GetComponent<Collider>());
			Assert.False(balloon.activeSelf);
			EngineLoop.RunSeconds(3f);
			Assert.True((tinyFish.transform.position - fisher.Position).magnitude < 300f);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void DestroyingTheLastTotemBeatsTheLevelUnlocksTheNextAndGoesToTheLevelSelect() {
			Totem totem = null;
			MainCharacter fisher = Level(() => {
				GameObject stone = Asleep("Totem", new Vector3(215, 0, 320), typeof(BoxCollider), typeof(Warner), typeof(SlashReceiver), typeof(HitTintApply));
				stone.GetComponent<BoxCollider>().size = new Vector3(60, 200, 60);
				var art = new GameObject("Art", typeof(Animator), typeof(SpriteRenderer));
				art.transform.SetParent(stone.transform, false);
				art.AddComponent<TotemAnimationBridge>();
				totem = Set(Set(stone.AddComponent<Totem>(), "_statesSprites", new Sprite[2]), "_bodySpriteRenderer", art.GetComponent<SpriteRenderer>());
				stone.SetActive(true);
			});
			Assert.Equal(1, Object.FindObjectOfType<Level>().NumberOfTotems);
			Assert.NotNull(Object.FindObjectOfType<LevelIntroView>());
			EngineLoop.RunSeconds(2f);
			Assert.True(OnScreenController.IsShowing);
			FishingRodSlasher slasher = fisher.FishingRod.Slasher;
			Collider blade = slasher.transform.Find("SlashSceneCollider").GetComponent<Collider>();
			var level = new LevelIdentification(1, 2);
			bool destroyed = false;
			totem.Destroyed += t => destroyed = true;

			for (int slash = 0; slash < 2; slash++) {
				Assert.True(EngineLoop.RunUntil(() => !slasher.IsSlashing, 60));
				Press(KeyCode.Space);
				Assert.True(EngineLoop.RunUntil(() => Collide(slasher, blade, totem.GetComponent<Collider>()), 30));
			}
			Assert.True(destroyed);
			Assert.True(SaveManager.IsLevelBeaten(level));
			Assert.True(SaveManager.IsLevelUnlocked(new LevelIdentification(1, 3)));

			string next = null;
			SceneManager.activeSceneChanged += (from, to) => next = to.name;
			totem.GetComponentInChildren<TotemAnimationBridge>().OnDestroyedAnimationEnded();
			Assert.True(EngineLoop.RunUntil(() => next != null, 900));
			Assert.Equal("LevelSelect_1", next);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
