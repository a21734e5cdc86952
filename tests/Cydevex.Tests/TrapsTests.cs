using System;
using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Props;
using peldador.Cydevex.Water;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cydevex.Tests {
	/// Traps, gates, switches, chests and props placed as a level scene holds them (serialized fields set before Awake).
	public class TrapsTests : EngineTest {
		static T Set<T>(T target, string field, object value) {
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f == null) continue;
				f.SetValue(target, value is string s && f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s) : value);
				return target;
			}
			throw new ArgumentException(field);
		}

		static GameObject Node(string name, Transform parent = null, bool active = true) {
			var go = new GameObject(name);
			go.SetActive(active);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		// The level scene opened as the player opens it: its start object boots every system and loads the sound banks.
		static void Boot() {
			SceneManager.SetActiveSceneName("Level_1_3");
			new GameObject("Start").AddComponent<StartScript>();
			var camera = Node("Camera");
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraShaker>();
			camera.AddComponent<GameCamera>();
		}

		// The level's area manager over a tile map; entering it at its checkpoint activates what lies in the first area.
		static void EnterLevel() {
			var map = Node("TileMap");
			var tileMap = map.AddComponent<tk2dTileMap>();
			tileMap.data = ScriptableObject.CreateInstance<tk2dTileMapData>();
			tileMap.data.tileSize = Vector3.zero;
			tileMap.renderData = Node("RenderData", map.transform);
			tileMap.renderData.AddComponent<SpriteRenderer>().sprite = new Sprite();
			tileMap.renderData.transform.localScale = new Vector3(2560, 1, 2036);
			map.AddComponent<Tk2dAreaContainer>();
			var spawn = Set(new SimpleSpawnPoint(), "_alias", "CHECKPOINT");
			var manager = Node("AreaManager").AddComponent<AreaManager>();
			Set(manager, "_areaContainer", map.GetComponent<Tk2dAreaContainer>());
			Set(manager, "_areaDefinitions", new[] { new AreaDefinition(new AreaIdentification(1, 2, 1, 2), new[] { spawn }, null) });
			manager.InitializeInCurrentSpawnPoint();
		}

		// A level object the area wakes and activates: its lifetime controller, its sprite giving it bounds in the area.
		static GameObject AreaObject(string name, Vector3 position) {
			var go = Node(name, null, false);
			go.transform.position = position;
			go.AddComponent<SpriteRenderer>().sprite = new Sprite();
			go.AddComponent<AreaObjectLifetimeController>();
			return go;
		}

		static GameObject Slash() {
			var slash = Node("Slash");
			slash.layer = 10;
			slash.AddComponent<BoxCollider>();
			return slash;
		}

		static Animator Playing(string name, string state) {
			foreach (Animator animator in UnityEngine.Object.FindObjectsOfType<Animator>())
				if (animator.transform.root.name == name && animator.GetCurrentAnimatorStateInfo(0).IsName(state)) return animator;
			return null;
		}

		static bool ParticlePlaying(string alias) {
			foreach (ParticleSystem particle in UnityEngine.Object.FindObjectsOfType<ParticleSystem>())
				if (particle.name.StartsWith(alias) && particle.isPlaying) return true;
			return false;
		}

		[Fact]
		public void SlashedBushShakesAndSproutsLeavesAndASlashOnRockSparksStone() {
			Boot();
			var bush = AreaObject("Bush", new Vector3(500, 0, 500));
			bush.AddComponent<BoxCollider>().size = new Vector3(60, 60, 60);
			Node("Animation", bush.transform).AddComponent<Animator>();
			bush.AddComponent<Bush>();
			bush.SetActive(true);
			var rock = Node("Rock");
			Node("Collider", rock.transform).AddComponent<ColliderBroadcaster>();
			rock.AddComponent<Rock>();
			EnterLevel();

			GameObject slash = Slash();
			slash.AddComponent<BushInteractor>();
			slash.AddComponent<PropParticleEmitter>();
			slash.layer = (int)Layers.Slash;
			slash.transform.position = new Vector3(450, 0, 500);
			bush.SendMessage("OnTriggerEnter", slash.GetComponent<Collider>());
			Assert.NotNull(Playing("Bush", "Shake"));
			Assert.True(ParticlePlaying("BushHit"));

			rock.GetComponentInChildren<ColliderBroadcaster>().SendMessage("OnCollisionEnter", new Collision(slash.GetComponent<Collider>()));
			Assert.True(ParticlePlaying("StoneHit"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void WaterDecalsWavesAndCoastAnimateOnceTheirAreaWakesAndFishSwimAcross() {
			Boot();
			var decal = AreaObject("WaterDecal", new Vector3(500, 0, 500));
			Node("Decal", decal.transform).AddComponent<Animator>();
			var wave = AreaObject("Wave", new Vector3(600, 0, 500));
			Node("Wave", wave.transform).AddComponent<Animator>();
			var coast = AreaObject("Coast", new Vector3(700, 0, 500));
			Node("Coast", coast.transform).AddComponent<Animator>();
			decal.AddComponent<WaterDecal>();
			wave.AddComponent<CalmWaveMovementBehaviour>();
			coast.AddComponent<WaterCoast>();
			foreach (GameObject go in new[] { decal, wave, coast }) go.SetActive(true);
			var seaWave = Node("SeaWave");
			seaWave.AddComponent<Animator>();
			seaWave.AddComponent<RegularWaveAnimBehaviour>();
			var fish = Node("SwimmingFish", null, false);
			var body = Node("Body", fish.transform);
			body.AddComponent<Animator>();
			body.transform.rotation = Quaternion.Euler(0, 0, 90);
			Set(fish.AddComponent<SwimmingFish>(), "_movementSpeed", 100f);
			fish.SetActive(true);
			Assert.Null(Playing("WaterDecal", "DecalAnimation"));

			EnterLevel();
			EngineLoop.RunSeconds(1f);
			Assert.StartsWith("WaterDecal", decal.GetComponentInChildren<SpriteRenderer>().sprite.name);
			Assert.NotNull(Playing("WaterDecal", "DecalAnimation"));
			Assert.NotNull(Playing("Wave", "CalmWaveMovement"));
			Assert.NotNull(Playing("Coast", "WaterCoast"));
			Assert.NotNull(Playing("SeaWave", "Wave"));
			Assert.NotNull(Playing("SwimmingFish", "SwimmingFish"));
			Assert.InRange(fish.transform.position.x, 95f, 105f);
			Assert.Empty(EngineLoop.Exceptions);
		}
	
	}
}
