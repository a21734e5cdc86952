using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Sorting;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cydevex.Tests {
	public class EnemiesTests : EngineTest {
		MainCharacter Fisher;


		static T Place<T>(string prefab, float x, float z) where T : Component {
			var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/" + prefab), new Vector3(x, 0, z), Quaternion.identity);
			return go.GetComponent<T>();
		}

		// A level scene as the game holds it: the boot object, the enemies placed, the area manager over the tile map,
		// and the fisher put at the spawn point as Level does.
		void Level(float fisherX, float fisherZ) {
			SceneManager.SetActiveSceneName("1_1");
			new GameObject("Start").AddComponent<StartScript>();
			new GameObject("GameCamera", typeof(Camera), typeof(CameraShaker), typeof(GameCamera));
			new GameObject("Sorter").AddComponent<OrderInLayerSorter>();
			var map = new GameObject("TileMap");
			var tileMap = map.AddComponent<tk2dTileMap>();
			tileMap.data = ScriptableObject.CreateInstance<tk2dTileMapData>();
			tileMap.renderData = new GameObject("RenderData", typeof(MeshRenderer));
			tileMap.renderData.transform.localScale = new Vector3(1280, 1, 1018);
			var areaManager = map.AddComponent<AreaManager>();
			Set(areaManager, "_areaContainer", map.AddComponent<Tk2dAreaContainer>());
			var spawnPoint = new SimpleSpawnPoint();
			Set(spawnPoint, "_alias", LoadingManager.GetCheckpointName(null));
			Set(spawnPoint, "_position", new Vector3(fisherX, 0, fisherZ));
			Set(areaManager, "_areaDefinitions", new[] { new AreaDefinition(new AreaIdentification(1, 2, 1, 2), new[] { spawnPoint }, null) });
			Fisher = Object.Instantiate(Resources.Load<MainCharacter>("Prefabs/MainCharacter"));
			areaManager.InitializeInCurrentSpawnPoint();
			Fisher.transform.position = areaManager.CurrentArea.GetCurrentSpawnPoint().NormalizePosition(areaManager.CurrentArea);
			EngineLoop.Step();
		}

		static string State(Character character) { return (string)character.StateMachine.CurrentState; }

		// The rod's slash reaching the enemy, as FishingRodSlasher calls it.
		bool Slash(Character enemy) { return enemy.OnCharacterHit(Fisher.transform, Fisher.FishingRod.Slasher.GetComponent<Collider>(), 1, null, true, null); }

		[Fact]
		public void ArmorfishPatrolsChasesAndHitsTheFisherIsKnockedBackAndStunnedThenDiesAndIsCounted() {
			var fish = Place<SimpleFishEnemy>("SimpleFish", 1100, 500);
			Level(200, 500);
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal("Patrolling", State(fish));
			Assert.True(fish.Position.x < 1100);

			Fisher.Position = fish.Position + new Vector3(-400, 0, 0);
			EngineLoop.RunSeconds(0.3f);
			Assert.Equal("Aggressive", State(fish));
			Assert.True(EngineLoop.RunUntil(() => State(fish) == "Attacking", 300));
			Assert.True(fish.Animator.IsTriggerSet("Attack"));
			fish.GetComponentInChildren<SimpleFishAnimationBridge>().OnAttack();
			Assert.Equal(3, Fisher.CurrentLife);
			fish.GetComponentInChildren<SimpleFishAnimationBridge>().OnEndAttack();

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

			Slash(fish);
			Assert.True(fish.IsDead);
			Assert.False(fish.gameObject.activeSelf);
			Assert.Equal(1, SaveManager.GetNumberOfKilledEnemiesInCampaign(1, 0));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void PiranhaBitesForTwoAndZombieMissesAFisherBeyondItsNarrowerReach() {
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
		public void PufferfishInflatesNearTheFisherAndDeflectsASlashAndTheSpikerFiresFourSpikes() {
			var puffer = Place<PufferfishEnemy>("Pufferfish", 900, 300);
			var spiker = Place<SpikerPufferfishEnemy>("SpikerPufferfish", 900, 700);
			Level(400, 500);
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal("Aggressive", State(puffer));
			Assert.True(EngineLoop.RunUntil(() => State(puffer) == "Inflating" && State(spiker) == "Inflating", 300));
			var pufferBridge = puffer.GetComponentInChildren<PufferfishAnimationBridge>();
			pufferBridge.OnChangePoint();
			pufferBridge.OnEndInflatying();
			Assert.False(Slash(puffer));
			Assert.Equal(2, puffer.CurrentLife);

			var spikerBridge = spiker.GetComponentInChildren<SpikerPufferfishAnimationBridge>();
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
			Slash(big);
			Assert.False(big.gameObject.activeSelf);
			var mediums = Object.FindObjectsOfType<MediumSlimeEnemy>();
			Assert.Equal(2, mediums.Length);
			EngineLoop.RunSeconds(1f);
			Slash(mediums[0]);
			var smalls = Object.FindObjectsOfType<SmallSlimeEnemy>();
			Assert.Equal(2, smalls.Length);
			EngineLoop.RunSeconds(1f);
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
			bridge.OnSummonAttack();
			Assert.Equal("SeparateAttack", jelly.GetComponentInChildren<JellyfishAttack>().GetComponent<Animator>().CurrentState);
			jelly.GetComponentInChildren<ColliderBroadcaster>().gameObject.SendMessage("OnTriggerEnter", Fisher.CombatColliderContainer.Collider);
			Assert.True(Fisher.IsPoisoned);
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
	}
}
