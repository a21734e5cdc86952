/*
 * Runs each enemy type through its behaviour in a small level. Level builds the boot object,
 * camera, sorter, tile map and area manager and spawns the fisher, after the test has placed its
 * enemies from prefabs or, for the shielded one, built it from parts. Each test then steps the
 * engine loop, reads the enemies' state names, plays animation events through the animation
 * bridges and sends trigger messages or calls OnCharacterHit directly. Damage shows in
 * CurrentLife, kills in SaveManager's per-campaign counters and achievements in Social.Reported,
 * and every test ends with no exceptions caught by the loop.
 */
using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Weapons;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cydevex.Tests {
	public class EnemiesTests : EngineTest {
		/// <summary>
		/// The fisher instantiated by Level; it stays null until Level runs, so Slash can only be
		/// used after that.
		/// </summary>
		MainCharacter Fisher;


		/// <summary>
		/// Instantiates an enemy prefab under Prefabs/Enemies in Resources at (x, 0, z) and returns
		/// its component T; tests place their enemies before calling Level, so they already exist
		/// when the area manager starts and the first frame runs.
		/// </summary>
		static T Place<T>(string prefab, float x, float z) where T : Component {
			var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/" + prefab), new Vector3(x, 0, z), Quaternion.identity);
			return go.GetComponent<T>();
		}

		// A level scene as the game holds it: the boot object, the enemies placed, the area manager over the tile map,
		// and the fisher put at the spawn point as Level does.
		void Level(float fisherX, float fisherZ) {
			// Every test here runs in scene 1_1, whatever campaign its enemies count their kills
			// in.
			SceneManager.SetActiveSceneName("1_1");
			new GameObject("Start").AddComponent<StartScript>();
			new GameObject("GameCamera", typeof(Camera), typeof(CameraShaker), typeof(GameCamera));
			new GameObject("Sorter").AddComponent<OrderInLayerSorter>();
			var map = new GameObject("TileMap");
			var tileMap = map.AddComponent<tk2dTileMap>();
			tileMap.data = ScriptableObject.CreateInstance<tk2dTileMapData>();
			// Render data at the origin scaled 1280 by 1018; unlike the boss scene, no minimum
			// area size is set.
			tileMap.renderData = new GameObject("RenderData", typeof(MeshRenderer));
			tileMap.renderData.transform.localScale = new Vector3(1280, 1, 1018);
			var areaManager = map.AddComponent<AreaManager>();
			Set(areaManager, "_areaContainer", map.AddComponent<Tk2dAreaContainer>());
			var spawnPoint = new SimpleSpawnPoint();
			// The spawn point's alias is the name LoadingManager.GetCheckpointName returns for a
			// null checkpoint, not a literal.
			Set(spawnPoint, "_alias", LoadingManager.GetCheckpointName(null));
			Set(spawnPoint, "_position", new Vector3(fisherX, 0, fisherZ));
			Set(areaManager, "_areaDefinitions", new[] { new AreaDefinition(new AreaIdentification(1, 2, 1, 2), new[] { spawnPoint }, null) });
			// The fisher comes from the MainCharacter prefab and is moved onto the spawn point
			// only after InitializeInCurrentSpawnPoint has picked the current area, whose spawn
			// point normalizes the raw position.
			Fisher = Object.Instantiate(Resources.Load<MainCharacter>("Prefabs/MainCharacter"));
			areaManager.InitializeInCurrentSpawnPoint();
			Fisher.transform.position = areaManager.CurrentArea.GetCurrentSpawnPoint().NormalizePosition(areaManager.CurrentArea);
			EngineLoop.Step();
		}

		/// <summary>
		/// The state is cast to string, so a state of another type throws here instead of failing
		/// the assertion.
		/// </summary>
		static string State(Character character) { return (string)character.StateMachine.CurrentState; }

		// The shielded enemy as a level scene holds it (the project has no prefab of it), its fields set before it wakes.
		static RangedShieldedEnemy Shielded(float x, float z) {
			// The object stays inactive while its children, components and serialized fields are
			// added and is activated only at the end, so the enemy wakes complete.
			var go = new GameObject("RangedShielded");
			go.SetActive(false);
			go.transform.position = new Vector3(x, 0, z);
			// Creates a child kept at the parent's local origin (worldPositionStays false), so
			// every part sits at the enemy's position, and adds the given component types to it.
			GameObject Part(string name, params System.Type[] components) {
				var part = new GameObject(name);
				part.transform.SetParent(go.transform, false);
				foreach (System.Type type in components) part.AddComponent(type);
				return part;
			}
			Part("SceneCollider", typeof(BoxCollider), typeof(ColliderContainer));
			Part("CombatCollider", typeof(BoxCollider), typeof(ColliderContainer));
			// The body's animator gets a controller holding Walk and Attack clips.
			Part("Body", typeof(Animator), typeof(SpriteRenderer), typeof(RangedShieldedAnimationBridge)).GetComponent<Animator>().runtimeAnimatorController =
				new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Walk" }, new AnimationClip { name = "Attack" } } };
			go.AddComponent<AreaObjectLifetimeController>();
			go.AddComponent<KnockbackReceiver>();
			go.AddComponent<HookEvaluator>();
			// Set takes field and value pairs here: the mouth transform and the rock's box
			// collider.
			Set(go.AddComponent<RangedShieldedEnemy>(), "_mouth", Part("Mouth").transform, "_rockCollider", Part("Rock", typeof(BoxCollider)).GetComponent<BoxCollider>());
			go.SetActive(true);
			return go.GetComponent<RangedShieldedEnemy>();
		}

		// The rod's slash reaching the enemy, as FishingRodSlasher calls it.
		bool Slash(Character enemy) { return enemy.OnCharacterHit(Fisher.transform, Fisher.FishingRod.Slasher.GetComponent<Collider>(), 1, null, true, null); }

		[Fact]
		public void ArmorfishPatrolsChasesAndHitsTheFisherIsKnockedBackAndStunnedThenDiesAndIsCounted() {
			// The fish starts 900 to the right of the fisher; after 1.5 s it is patrolling and has
			// moved left.
			var fish = Place<SimpleFishEnemy>("SimpleFish", 1100, 500);
			Level(200, 500);
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal("Patrolling", State(fish));
			Assert.True(fish.Position.x < 1100);

			// Put 400 to the fish's left, the fisher turns it aggressive within 0.3 s and then
			// draws an attack, whose animation event leaves him at 3 lives.
			Fisher.Position = fish.Position + new Vector3(-400, 0, 0);
			EngineLoop.RunSeconds(0.3f);
			Assert.Equal("Aggressive", State(fish));
			Assert.True(EngineLoop.RunUntil(() => State(fish) == "Attacking", 300));
			Assert.True(fish.Animator.IsTriggerSet("Attack"));
			fish.GetComponentInChildren<SimpleFishAnimationBridge>().OnAttack();
			Assert.Equal(3, Fisher.CurrentLife);
			fish.GetComponentInChildren<SimpleFishAnimationBridge>().OnEndAttack();

			// A slash puts the fish in Damaged and knocks it more than 100 farther away within 0.4
			// s; it then stays still for 0.2 s and closes in again during the next 0.5 s.
			float before = (fish.Position - Fisher.Position).magnitude;
			Slash(fish);
			Assert.Equal("Damaged", State(fish));
			EngineLoop.RunSeconds(0.4f);
			Vector3 knockedTo = fish.Position;
			Assert.True((knockedTo - Fisher.Position).magnitude > before + 100);
			EngineLoop.RunSeconds(0.2f);
			Assert.Equal(knockedTo, fish.Position);
			EngineLoop.RunSeconds(0.5f);
			Assert.True((fish.Position - Fisher.Position).magnitude < (knockedTo - Fisher.Position).magnitude);

			// The second slash kills it: it is deactivated and campaign 1's counter for enemy 0
			// reads 1.
			Slash(fish);
			Assert.True(fish.IsDead);
			Assert.False(fish.gameObject.activeSelf);
			Assert.Equal(1, SaveManager.GetNumberOfKilledEnemiesInCampaign(1, 0));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void PiranhaBitesForTwoAndZombieMissesAFisherBeyondItsNarrowerReach() {
			// With the fisher at (500, 500) both fish attack; the zombie's bite at 300 in z
			// misses, so life stays 4, while the piranha's at 200 takes two lives, down to 2.
			var piranha = Place<PiranhaEnemy>("Piranha", 600, 300);
			var zombie = Place<ZombieFishEnemy>("ZombieFish", 600, 700);
			Level(500, 500);
			Assert.True(EngineLoop.RunUntil(() => State(piranha) == "Attacking" && State(zombie) == "Attacking", 300));
			Fisher.Position = zombie.Position + new Vector3(0, 0, -300);
			zombie.GetComponentInChildren<SimpleFishAnimationBridge>().OnAttack();
			Assert.Equal(4, Fisher.CurrentLife);
			Fisher.Position = piranha.Position + new Vector3(0, 0, 200);
			piranha.GetComponentInChildren<SimpleFishAnimationBridge>().OnAttack();
			Assert.Equal(2, Fisher.CurrentLife);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void SeaHorseFiresAPooledProjectileThatFliesAndHurtsOnlyTheFisher() {
			// The sea horse at x 900 shoots toward the fisher at x 500, so its shot moves more
			// than 60 toward smaller x within 0.2 s.
			var horse = Place<SeaHorseEnemy>("SeaHorse", 900, 500);
			var fish = Place<SimpleFishEnemy>("SimpleFish", 700, 900);
			Level(500, 500);
			var bridge = horse.GetComponentInChildren<SeaHorseAnimationBridge>();
			Assert.True(EngineLoop.RunUntil(() => State(horse) == "Attacking", 120));
			bridge.OnAttack();
			var shot = Object.FindObjectOfType<SeaHorseProjectile>();
			Vector3 from = shot.transform.position;
			EngineLoop.RunSeconds(0.2f);
			Assert.True(shot.transform.position.x < from.x - 60);
			// Contact with the fish leaves it at 2 lives and deactivates the shot; after the
			// attack ends and comes round again, FindObjectOfType returns the next shot, which is
			// followed until it is within 30 of the fisher in x and takes him to 3 lives.
			shot.gameObject.SendMessage("OnTriggerEnter", fish.CombatColliderContainer.Collider);
			Assert.Equal(2, fish.CurrentLife);
			Assert.False(shot.gameObject.activeSelf);

			bridge.OnEndAttack();
			Assert.True(EngineLoop.RunUntil(() => State(horse) == "Attacking", 120));
			bridge.OnAttack();
			shot = Object.FindObjectOfType<SeaHorseProjectile>();
			Assert.True(EngineLoop.RunUntil(() => Mathf.Abs(shot.transform.position.x - Fisher.Position.x) < 30, 120));
			shot.gameObject.SendMessage("OnTriggerEnter", Fisher.CombatColliderContainer.Collider);
			Assert.Equal(3, Fisher.CurrentLife);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ShieldedEnemyShieldsWhenTheFisherComesNearAndDropsItsShieldAndShootsOnceHeWalksAway() {
			// The shielded enemy is built before Level, like the placed enemies in the other
			// tests.
			var enemy = Shielded(1000, 500);
			Level(200, 500);
			var bridge = enemy.GetComponentInChildren<RangedShieldedAnimationBridge>();
			// At 200 to its left the fisher makes it shield within one frame; once shielding
			// finishes, a slash returns false and the state holds for 0.5 s.
			Fisher.Position = enemy.Position + new Vector3(-200, 0, 0);
			EngineLoop.Step();
			Assert.Equal("Shielding", State(enemy));
			bridge.OnChangePoint();
			bridge.OnFinishShielding();
			Assert.False(Slash(enemy));
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal("Shielding", State(enemy));

			// At 500 away it unshields, and after its bridge events it reaches Attacking, where
			// the attack event creates a projectile.
			Fisher.Position = enemy.Position + new Vector3(-500, 0, 0);
			EngineLoop.Step();
			Assert.Equal("Unshielding", State(enemy));
			bridge.OnChangePoint();
			bridge.OnStartShielding();
			Assert.True(EngineLoop.RunUntil(() => State(enemy) == "Attacking", 120));
			bridge.OnAttack();
			Assert.NotNull(Object.FindObjectOfType<RangedShieldedProjectile>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void PufferfishInflatesNearTheFisherAndDeflectsASlashAndTheSpikerFiresFourSpikes() {
			var puffer = Place<PufferfishEnemy>("Pufferfish", 900, 300);
			var spiker = Place<SpikerPufferfishEnemy>("SpikerPufferfish", 900, 700);
			Level(400, 500);
			// Within 0.5 s the pufferfish is aggressive, and both fish later inflate; once
			// inflated, the pufferfish returns false to a slash and keeps 2 lives.
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal("Aggressive", State(puffer));
			Assert.True(EngineLoop.RunUntil(() => State(puffer) == "Inflating" && State(spiker) == "Inflating", 300));
			var pufferBridge = puffer.GetComponentInChildren<PufferfishAnimationBridge>();
			pufferBridge.OnChangePoint();
			pufferBridge.OnEndInflatying();
			Assert.False(Slash(puffer));
			Assert.Equal(2, puffer.CurrentLife);

			var spikerBridge = spiker.GetComponentInChildren<SpikerPufferfishAnimationBridge>();
			// The spiker's fire event creates four spikes, each more than 50 farther from the
			// spiker after 0.1 s.
			spikerBridge.OnFireSpikes();
			var spikes = Object.FindObjectsOfType<PowerBlowfishProjectile>();
			Assert.Equal(4, spikes.Length);
			Vector3[] from = System.Array.ConvertAll(spikes, spike => spike.transform.position - spiker.Position);
			EngineLoop.RunSeconds(0.1f);
			for (int i = 0; i < spikes.Length; i++)
				Assert.True((spikes[i].transform.position - spiker.Position).magnitude > from[i].magnitude + 50);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void BigSlimeHitSplitsIntoTwoMediumOnesFromThePoolAndASmallOneDies() {
			var big = Place<BigSlimeEnemy>("SlimeBig", 900, 500);
			Level(200, 500);
			// One slash deactivates the big slime and brings out two medium ones; a second later a
			// slash on one medium yields two small ones.
			Slash(big);
			Assert.False(big.gameObject.activeSelf);
			var mediums = Object.FindObjectsOfType<MediumSlimeEnemy>();
			Assert.Equal(2, mediums.Length);
			EngineLoop.RunSeconds(1f);
			Slash(mediums[0]);
			var smalls = Object.FindObjectsOfType<SmallSlimeEnemy>();
			Assert.Equal(2, smalls.Length);
			EngineLoop.RunSeconds(1f);
			// A slash on a small slime kills it, and the kill is counted for campaign 2, enemy 2.
			Slash(smalls[0]);
			Assert.True(smalls[0].IsDead);
			Assert.Equal(1, SaveManager.GetNumberOfKilledEnemiesInCampaign(2, 2));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void JellyfishLeavesAPoisonFieldAndFleesWhileTheFisherIsPoisoned() {
			var jelly = Place<JellyfishEnemy>("Jellyfish", 800, 500);
			Level(500, 500);
			Assert.True(EngineLoop.RunUntil(() => State(jelly) == "Attacking", 120));
			var bridge = jelly.GetComponentInChildren<JellyfishAnimationBridge>();
			// The summon event plays SeparateAttack on the jellyfish's attack object, and that
			// object's broadcaster trigger poisons the fisher.
			bridge.OnSummonAttack();
			Assert.Equal("SeparateAttack", jelly.GetComponentInChildren<JellyfishAttack>().GetComponent<Animator>().CurrentState);
			jelly.GetComponentInChildren<ColliderBroadcaster>().gameObject.SendMessage("OnTriggerEnter", Fisher.CombatColliderContainer.Collider);
			Assert.True(Fisher.IsPoisoned);
			// Ending the attack starts the flight, which covers more than 300 in the first second;
			// 3.5 s later the poison has worn off and the jellyfish is no longer fleeing.
			bridge.OnEndAttack();
			Assert.Equal("Fleeing", State(jelly));
			Vector3 from = jelly.Position;
			EngineLoop.RunSeconds(1f);
			Assert.Equal("Fleeing", State(jelly));
			Assert.True((jelly.Position - from).magnitude > 300);
			EngineLoop.RunSeconds(3.5f);
			Assert.False(Fisher.IsPoisoned);
			Assert.NotEqual("Fleeing", State(jelly));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void KillingCampaignThreesPiranhaJellyfishAndSpikerUpToTheCountReportsItsKillsAchievementOnce() {
			// Campaign 3's counters for enemies 0 to 2 start at 24, one below the 25 read back at
			// the end; each hit of 9 through the fisher's scene collider kills one enemy.
			for (int enemy = 0; enemy < 3; enemy++) SaveManager.SetNumberOfKilledEnemiesInCampaign(3, enemy, 24);
			var piranha = Place<PiranhaEnemy>("Piranha", 1100, 300);
			var jelly = Place<JellyfishEnemy>("Jellyfish", 1100, 500);
			var spiker = Place<SpikerPufferfishEnemy>("SpikerPufferfish", 1100, 700);
			Level(100, 500);
			piranha.OnCharacterHit(Fisher.transform, Fisher.SceneColliderContainer.Collider, 9, null, true, null);
			jelly.OnCharacterHit(Fisher.transform, Fisher.SceneColliderContainer.Collider, 9, null, true, null);
			Assert.Equal(2, Social.Reported.Count); // each death reports the enemy-killed achievement
			spiker.OnCharacterHit(Fisher.transform, Fisher.SceneColliderContainer.Collider, 9, null, true, null);
			Assert.Equal(4, Social.Reported.Count); // and the last one the campaign's kills
			// Only the counter at index 1 is read back: 24 plus the one kill.
			Assert.Equal(25, SaveManager.GetNumberOfKilledEnemiesInCampaign(3, 1));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
