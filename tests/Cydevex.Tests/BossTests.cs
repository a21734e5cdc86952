/*
 * Drives the three bosses through whole fights in the engine. BossScene builds the objects a boss
 * level needs, and each test then steps the engine loop and plays the animation events itself by
 * calling the animation bridges' methods. Tests also send trigger and collision messages and read
 * the animators' triggers and states and the state machines' current states. Life, unlocks and
 * scene changes are checked through MainCharacter, SaveManager and SceneManager, and every test
 * ends by asserting that the loop caught no exceptions. The scene name given to BossScene is the
 * level identity SaveManager is checked against, and Random.InitState fixes the draws where a boss
 * picks moves or places.
 */
using System.Linq;
using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Bosses;
using peldador.Cydevex.Characters.Bosses.AnimationBridges;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Objects;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Views;
using peldador.Cydevex.Views.LayerSystemViews;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cydevex.Tests {
	/// <summary>
	/// Each test calls BossScene first and then finds the boss by type and the fisher through
	/// MainCharacter.Instance, since BossScene hands back no references.
	/// </summary>
	public class BossTests : EngineTest {
		/// Sets a serialized field as the scene file would.

		static CustomCurve Linear() {
			// A CustomCurve whose private curve runs straight from (0,0) to (1,1), so its value
			// equals the time; BossScene gives it to the level as the camera focus curve.
			return Set(new CustomCurve(), "_curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
		}

		/// The boss scene as it holds its parts: the game booted, one 3000 x 2000 area, the camera, the boss arena,
		/// the start trigger, the life bar and the level that spawns the fisher.
		static void BossScene<T>(string arena, string scene = "1_5") where T : BossfightLevel {
			// The active scene name is the level identity: the default 1_5 is the level the
			// blowfish death test checks as beaten, and the shaman and Cydevex tests pass 2_5 and
			// 3_5.
			SceneManager.SetActiveSceneName(scene);
			new GameObject("StartScript").AddComponent<StartScript>();
			// The tile map's render data holds one chunk centred at (1500, 0, 1000) with scale
			// 3000 by 2000, the same centre the arena is placed at and the size of the one area.
			var tileMap = new GameObject("TileMap").AddComponent<tk2dTileMap>();
			tileMap.data = ScriptableObject.CreateInstance<tk2dTileMapData>();
			tileMap.renderData = new GameObject("RenderData");
			var chunk = new GameObject("Chunk");
			chunk.transform.parent = tileMap.renderData.transform;
			chunk.transform.position = new Vector3(1500, 0, 1000);
			chunk.transform.localScale = new Vector3(3000, 0, 2000);
			chunk.AddComponent<MeshRenderer>();
			var areas = new GameObject("AreaManager").AddComponent<AreaManager>();
			Set(areas, "_areaContainer", tileMap.gameObject.AddComponent<Tk2dAreaContainer>());
			Set(areas, "_minimumAreaWidth", 3000f);
			// 2000 / 1.414 is about 1414.4, below the 2000 depth of the chunk.
			Set(areas, "_minimumAreaHeight", 2000f / 1.414f);
			// Set returns the object it changed, so the two calls chain; the spawn point lies at z
			// 300, 700 below the arena's centre.
			var spawn = Set(Set(new SimpleSpawnPoint(), "_alias", "CHECKPOINT"), "_position", new Vector3(1500, 0, 300));
			Set(areas, "_areaDefinitions", new[] { new AreaDefinition(new AreaIdentification(1, 2, 1, 2), new[] { spawn }, null) });
			var camera = new GameObject("GameCamera");
			camera.AddComponent<Camera>().orthographicSize = 540;
			camera.AddComponent<CameraShaker>();
			camera.AddComponent<GameCamera>();
			// The arena prefab is loaded by name under Prefabs/Bosses in Resources and placed at
			// the area's centre; the boss is then taken from its children.
			var arenaObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Bosses/" + arena), new Vector3(1500, 0, 1000), Quaternion.identity);
			// The start trigger's zone is a child with a trigger collider and a
			// ColliderBroadcaster; the first test sends OnTriggerEnter to this Zone object, found
			// by name.
			var trigger = new GameObject("BossTrigger");
			var zone = new GameObject("Zone");
			zone.transform.parent = trigger.transform;
			zone.AddComponent<BoxCollider>().isTrigger = true;
			zone.AddComponent<ColliderBroadcaster>();
			trigger.AddComponent<BossTrigger>();
			// The life bar object stays inactive while BossLifeBar is added and its _bar field
			// set, so the component wakes with the bar already assigned; the Bar child starts
			// inactive, and the first test expects it active once the second presentation ends.
			var lifeBar = new GameObject("BossLifeBar");
			lifeBar.SetActive(false);
			var bar = new GameObject("Bar");
			bar.transform.SetParent(lifeBar.transform, false);
			bar.AddComponent<RectTransform>();
			bar.SetActive(false);
			Set(lifeBar.AddComponent<BossLifeBar>(), "_bar", bar);
			lifeBar.SetActive(true);
			new GameObject("Sorter").AddComponent<OrderInLayerSorter>();
			// The level is likewise built inactive and activated only after its boss, start
			// trigger and camera focus curve are set, so it never wakes with those fields empty;
			// the closing Step runs the first frame with every piece in place.
			var level = new GameObject("Level");
			level.SetActive(false);
			T bossfight = level.AddComponent<T>();
			Set(bossfight, "_boss", arenaObject.GetComponentInChildren<BaseBoss>());
			Set(bossfight, "_startTrigger", trigger.GetComponent<BossTrigger>());
			Set(bossfight, "_cameraFocusCurve", Linear());
			level.SetActive(true);
			EngineLoop.Step();
		}

		[Fact]
		public void TriggerPresentsTheBossShowsItsNameAndStartsTheFight() {
			BossScene<BossfightLevel>("BlowfishBossArena");
			var boss = Object.FindObjectOfType<BlowfishBoss>();
			MainCharacter fisher = MainCharacter.Instance;
			// Before the trigger fires, the boss animator is frozen at speed 0 in its first
			// presentation.
			Assert.Equal(0f, boss.Animator.speed);
			Assert.Equal("FirstPresentation", boss.Animator.CurrentState);

			// The fisher's scene collider entering the zone starts the presentation: 1.1 s later
			// the animator runs at speed 1 and the camera is no longer attached.
			GameObject.Find("Zone").SendMessage("OnTriggerEnter", fisher.SceneColliderContainer.Collider);
			EngineLoop.RunSeconds(1.1f);
			Assert.Equal(1f, boss.Animator.speed);
			Assert.False(GameCamera.Instance.IsAttached);

			// Ending the first presentation shows the intro card with the boss name and moves the
			// animator to the second presentation; ending that one shows the life bar.
			boss.GetComponentInChildren<BlowfishBossAnimationBridge>().OnFinishedFirstPresentation();
			var card = Object.FindObjectOfType<BossFightIntroView>();
			Assert.Equal("[Blowfish boss name]", card.transform.Find("BossName").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("SecondPresentation", boss.Animator.CurrentState);
			boss.GetComponentInChildren<BlowfishBossAnimationBridge>().OnFinishedSecondPresentation();
			Assert.True(GameObject.Find("Bar").activeSelf);
			// After 2 s the boss idles, and by 3.5 s it is aggressive and the camera is attached
			// again.
			EngineLoop.RunSeconds(2f);
			Assert.Equal("Idle", boss.StateMachine.CurrentState.ToString());
			EngineLoop.RunSeconds(1.5f);
			Assert.True(GameCamera.Instance.IsAttached);
			Assert.Equal("Aggressive", boss.StateMachine.CurrentState.ToString());
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>
		/// Sends OnCollisionEnter with a contact whose thisCollider is the boss's own collider, so
		/// the boss is told which of its colliders touched: the charge collider or the weapon in
		/// the test below.
		/// </summary>
		static void Collide(Component with, Collider own, Collider other) {
			with.SendMessage("OnCollisionEnter", new Collision(other, new ContactPoint { thisCollider = own, otherCollider = other }));
		}

		[Fact]
		public void BlowfishChargesAFarFisherShootsSpikesAtTheIslandAndSwingsAtANearFisher() {
			BossScene<BossfightLevel>("BlowfishBossArena");
			var boss = Object.FindObjectOfType<BlowfishBoss>();
			var bridge = boss.GetComponentInChildren<BlowfishBossAnimationBridge>();
			MainCharacter fisher = MainCharacter.Instance;
			// The fisher is put 600 below the boss in z, far enough that the first move after
			// StartFight is the charge.
			fisher.Position = boss.Position + new Vector3(0, 0, -600);
			boss.StartFight();
			EngineLoop.Step();
			Assert.True(boss.Animator.IsTriggerSet("ChargeAttackBegin"));
			// Setting the charge target and ending the preparation start the charge; within 0.5 s
			// the boss has moved more than 50 toward smaller z, toward the fisher.
			bridge.OnSetChargeTargetPosition();
			bridge.OnEndChargePreparation();
			float startZ = boss.Position.z;
			EngineLoop.RunSeconds(0.5f);
			Assert.True(boss.Position.z < startZ - 50);
			// The charge collider touching the fisher's scene collider leaves him at 3 lives.
			Collide(boss, boss.transform.Find("ChargeCollider").GetComponent<Collider>(), fisher.SceneColliderContainer.Collider);
			Assert.Equal(3, fisher.CurrentLife);
			bridge.OnEndChargeAttack();

			// Once the fisher uses the island's anchor, the next frame sets the ProjectilesShoot
			// trigger.
			boss.transform.parent.Find("Island/Anchor").GetComponent<Anchor>().Use(fisher);
			EngineLoop.Step();
			Assert.True(boss.Animator.IsTriggerSet("ProjectilesShoot"));
			EngineLoop.RunSeconds(1.5f);
			// After 1.5 s the bridge fires one spike, which closes more than 100 on the fisher
			// within 0.2 s; its trigger on his combat collider takes him to 2 lives.
			bridge.OnShootProjectile();
			var spike = Object.FindObjectOfType<BlowfishBossProjectile>();
			float distance = (spike.transform.position - fisher.Position).magnitude;
			EngineLoop.RunSeconds(0.2f);
			Assert.True((spike.transform.position - fisher.Position).magnitude < distance - 100);
			spike.SendMessage("OnTriggerEnter", fisher.CombatColliderContainer.Collider);
			Assert.Equal(2, fisher.CurrentLife);
			EngineLoop.RunSeconds(0.4f);

			// Moving the fisher 200 to the boss's side, using the mainland anchor and ending the
			// shooting lead within 1.2 s to the melee trigger; the weapon collides after the
			// bridge enables melee collision, taking him to 1 life.
			fisher.Position = boss.Position + new Vector3(200, 0, 0);
			boss.transform.parent.Find("MainLand/Anchor").GetComponent<Anchor>().Use(fisher);
			bridge.OnEndShooting();
			EngineLoop.RunSeconds(1.2f);
			Assert.True(boss.Animator.IsTriggerSet("MeleeAttack"));
			bridge.OnMeleeAttackEnableCollision();
			Collide(boss, boss.transform.Find("Weapon").GetComponent<Collider>(), fisher.SceneColliderContainer.Collider);
			Assert.Equal(1, fisher.CurrentLife);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void BossAtZeroLifeDiesTheBarFollowsAndTheLevelUnlocksTheNextCampaign() {
			BossScene<BossfightLevel>("BlowfishBossArena");
			Character boss = Object.FindObjectOfType<BlowfishBoss>();
			Transform bar = Object.FindObjectOfType<BossLifeBar>().transform.GetChild(0);
			Collider rod = MainCharacter.Instance.CombatColliderContainer.Collider;
			// A hit of 10 is accepted and scales the bar's first child to 20/30 in x, so the
			// blowfish starts with 30 life and the bar's x scale follows remaining life over 30.
			Assert.True(boss.OnCharacterHit(MainCharacter.Instance.transform, rod, 10));
			Assert.Equal(20f / 30f, bar.localScale.x, 3);
			Assert.False(SaveManager.IsLevelUnlocked(new LevelIdentification(2, 1)));

			// The remaining 20 brings life to 0: the bar is at 0 and the boss is dead with its
			// Dying trigger set. Level 1-5 already counts as beaten and 2-1 as unlocked before any
			// animation ends, and a later hit returns false.
			boss.OnCharacterHit(MainCharacter.Instance.transform, rod, 20);
			Assert.Equal(0f, bar.localScale.x);
			Assert.True(boss.IsDead);
			Assert.True(boss.Animator.IsTriggerSet("Dying"));
			Assert.True(SaveManager.IsLevelBeaten(new LevelIdentification(1, 5)));
			Assert.True(SaveManager.IsLevelUnlocked(new LevelIdentification(2, 1)));
			Assert.False(boss.OnCharacterHit(MainCharacter.Instance.transform, rod, 1));

			// Only the end of the dying animation moves on to LevelSelect_1, which RunUntil waits
			// for within its bound of 1200.
			boss.GetComponentInChildren<BlowfishBossAnimationBridge>().OnEndDying();
			EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "LevelSelect_1", 1200);
			Assert.Equal("LevelSelect_1", SceneManager.GetActiveScene().name);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void FinalBossDeathGoesToTheEndingCinematic() {
			// Music is muted before the Cydevex scene, level 3-5, is built.
			GameConfigurations.Instance.MuteMusic = true;
			BossScene<CydevexBossfightLevel>("CydevexBossArena", "3_5");
			Character boss = Object.FindObjectOfType<CydevexBoss>();
			// The central trap group is activated as the intro's animation event would do it; one
			// hit of 30 then takes the boss to its Final animator state.
			boss.GetComponentInChildren<CydevexBossAnimationBridge>().OnIntroActivateCentralTrapGroup();
			boss.OnCharacterHit(MainCharacter.Instance.transform, MainCharacter.Instance.CombatColliderContainer.Collider, 30);
			Assert.Equal("Final", boss.Animator.CurrentState);
			// Level 4-1 is still locked here; ending the dying, sent as a message and not through
			// the bridge, loads the Cinematics scene with the final cutscene as the loading
			// parameter.
			Assert.False(SaveManager.IsLevelUnlocked(new LevelIdentification(4, 1)));
			boss.SendMessage("OnEndDying");
			EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Cinematics", 1200);
			Assert.Equal(CutsceneType.Final, LoadingManager.CustomParameter);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ShamanWalksToAnotherPlaceShootsConjuresMultipliesItsSlashedCopyVanishesAndItsDeathBeatsTheLevel() {
			// A fixed seed makes the shaman's choice of moves and places the same from run to run.
			Random.InitState(8);
			BossScene<ShamanBossfightLevel>("ShamanBoss", "2_5");
			var shaman = Object.FindObjectOfType<ShamanBoss>();
			var bridge = shaman.GetComponentInChildren<ShamanBossAnimationBridge>();
			MainCharacter fisher = MainCharacter.Instance;
			shaman.StartFight();
			Vector3 place = shaman.Position;
			// The shaman walks more than 500 from where it started before its ranged attack
			// begins.
			Assert.True(EngineLoop.RunUntil(() => shaman.Animator.IsTriggerSet("RangedAttackBegin"), 600));
			Assert.True((shaman.Position - place).magnitude > 500);
			// Three fire-and-end cycles run as the animation would play them; one shot is then
			// followed and its trigger sent with the fisher's combat collider, leaving him at 3
			// lives and the RangedAttackEnd trigger set.
			for (int shots = 0; shots < 3; shots++) {
				bridge.OnFireProjectile();
				bridge.OnEndFiringProjectile();
			}
			var shot = Object.FindObjectOfType<ShamanBossProjectile>();
			float distance = (shot.transform.position - fisher.Position).magnitude;
			EngineLoop.RunSeconds(0.2f);
			Assert.True((shot.transform.position - fisher.Position).magnitude < distance - 100);
			shot.SendMessage("OnTriggerEnter", fisher.CombatColliderContainer.Collider);
			Assert.Equal(3, fisher.CurrentLife);
			Assert.True(shaman.Animator.IsTriggerSet("RangedAttackEnd"));
			bridge.OnEndFiringAllProjectiles();

			// The conjuration hurts when its effect event runs half a second after it starts,
			// taking the fisher to 2 lives.
			Assert.True(EngineLoop.RunUntil(() => shaman.Animator.IsTriggerSet("Conjuring"), 600));
			bridge.OnStartConjuring();
			EngineLoop.RunSeconds(0.5f);
			bridge.OnConjurationEffect();
			Assert.Equal(2, fisher.CurrentLife);
			bridge.OnEndConjuring();

			// Multiplying starts at the central position; 1.1 s after it ends there are three
			// copies, and all four shamans stand 900 from the centre, to one decimal place, at
			// four different places.
			Assert.True(EngineLoop.RunUntil(() => shaman.Animator.IsTriggerSet("Multiply"), 600));
			Assert.Equal(shaman.CentralPosition, shaman.Position);
			bridge.OnEndMultiplying();
			EngineLoop.RunSeconds(1.1f);
			ShamanBoss[] shamans = Object.FindObjectsOfType<ShamanBoss>();
			Assert.Equal(3, shamans.Count(boss => boss.IsCopy));
			Assert.All(shamans, boss => Assert.Equal(900f, (boss.Position - shaman.CentralPosition).magnitude, 1));
			Assert.Equal(4, shamans.Select(boss => boss.Position).Distinct().Count());
			ShamanBoss copy = shamans.First(boss => boss.IsCopy);
			// The attack button is held for 0.15 s before the slasher's trigger message reaches a
			// copy; the copy then disappears, and once its bridge ends the disappearing and a
			// frame passes, two copies remain.
			Rewired.ReInput.players.GetPlayer(0).SetButton(RewiredConsts.Action.ATTACK_BUTTON, true);
			EngineLoop.RunSeconds(0.15f);
			fisher.FishingRod.Slasher.SendMessage("OnTriggerEnter", copy.CombatColliderContainer.Collider);
			Assert.True(copy.Animator.IsTriggerSet("Disappear"));
			copy.GetComponentInChildren<ShamanBossAnimationBridge>().OnEndDisappearing();
			EngineLoop.Step();
			Assert.Equal(2, Object.FindObjectsOfType<ShamanBoss>().Count(boss => boss.IsCopy));

			((Character)shaman).OnCharacterHit(fisher.transform, fisher.CombatColliderContainer.Collider, 30);
			// One hit of 30 on the real shaman makes the remaining copies disappear and beats
			// level 2-5; the shamans array was taken before the slash, so the removed copy is left
			// out by hand.
			Assert.True(shamans.Where(boss => boss.IsCopy && boss != copy).All(boss => boss.Animator.IsTriggerSet("Disappear")));
			Assert.True(SaveManager.IsLevelBeaten(new LevelIdentification(2, 5)));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void CydevexDealsItsAttacksFromTheTankRaysAndOrbsReachTheFisherWhoReflectsThePingPong() {
			BossScene<CydevexBossfightLevel>("CydevexBossArena", "3_5");
			var boss = Object.FindObjectOfType<CydevexBoss>();
			var bridge = boss.GetComponentInChildren<CydevexBossAnimationBridge>();
			MainCharacter fisher = MainCharacter.Instance;
			// After the intro event and 3 s, the central group's spike is fully shown while the
			// first trap group's spike stays transparent.
			SpriteRenderer centerSpike = boss.transform.parent.Find("CenterTrapGroup/Trap/Spike").GetComponent<SpriteRenderer>();
			bridge.OnIntroActivateCentralTrapGroup();
			EngineLoop.RunSeconds(3f);
			Assert.Equal(Color.white, centerSpike.color);
			Assert.Equal(0f, boss.transform.parent.Find("TrapGroup1/Trap/Spike").GetComponent<SpriteRenderer>().color.a);
			// The seed is set after the intro and before StartFight, so the fight's order of
			// attacks repeats: super ray, explosive orbs, then ping-pong.
			Random.InitState(306);
			boss.StartFight();
			EngineLoop.Step();
			Assert.True(boss.Animator.IsTriggerSet("SuperRayStart"));
			// 2.1 s after the startup ends, the ray is active and hurts on contact, leaving the
			// fisher at 3 lives; 3.5 s later it is off again.
			bridge.OnSuperRayStartupEnd();
			EngineLoop.RunSeconds(2.1f);
			Transform ray = boss.transform.Find("EmptyFix/Body/DeathRay/Ray");
			Assert.True(ray.gameObject.activeInHierarchy);
			ray.SendMessage("OnTriggerEnter", fisher.CombatColliderContainer.Collider);
			Assert.Equal(3, fisher.CurrentLife);
			EngineLoop.RunSeconds(3.5f);
			Assert.False(ray.gameObject.activeInHierarchy);
			bridge.OnSuperRayRecoveryEnd();

			Assert.True(EngineLoop.RunUntil(() => boss.Animator.IsTriggerSet("GuidedShotConjurationStart"), 600));
			// The orb conjuration creates five explosive projectiles, which reach the fisher on
			// their own: RunUntil waits for his life to fall to 2 before he collects a heart.
			bridge.OnExplosiveOrbsConjuration();
			Assert.Equal(5, Object.FindObjectsOfType<CydevexBossExplosiveProjectile>().Length);
			Assert.True(EngineLoop.RunUntil(() => fisher.CurrentLife == 2, 600));
			fisher.OnHeartCollected();
			Assert.True(EngineLoop.RunUntil(() => boss.Animator.IsTriggerSet("GuidedShotConjurationEnd"), 600));
			bridge.OnExplosiveOrbsAttackEnd();

			Assert.True(EngineLoop.RunUntil(() => boss.Animator.IsTriggerSet("PingPongStart"), 300));
			// Once the ping-pong orb is within 300 of the fisher, the held attack button and the
			// slasher's trigger on the orb's projected collider send it back, and it is closer to
			// the boss by the time the beat trigger is set.
			bridge.OnPingPongProjectileCast();
			bridge.OnPingPongAttackEnd();
			var orb = Object.FindObjectOfType<CydevexBossPingPongProjectile>();
			Assert.True(EngineLoop.RunUntil(() => (orb.transform.position - fisher.Position).magnitude < 300, 300));
			Rewired.ReInput.players.GetPlayer(0).SetButton(RewiredConsts.Action.ATTACK_BUTTON, true);
			EngineLoop.RunSeconds(0.15f);
			fisher.FishingRod.Slasher.SendMessage("OnTriggerEnter", orb.GetComponentInChildren<ColliderProjector>().CreatedCollider);
			float fromBoss = (orb.transform.position - boss.Position).magnitude;
			Assert.True(EngineLoop.RunUntil(() => boss.Animator.IsTriggerSet("PingPongBeat"), 300));
			Assert.True((orb.transform.position - boss.Position).magnitude < fromBoss);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
