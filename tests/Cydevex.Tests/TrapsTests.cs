/*
 * Builds small level scenes by hand and runs them on the engine loop to check traps, gates,
 * switches, chests, props and water objects. Most fixtures follow one order. Obj builds the root
 * inactive with its children, Add sets its fields, and Live activates it so it wakes with those
 * fields in place. Boot stands up the start object, camera and sorter. EnterLevel then builds a
 * one-area tile map and starts the area manager at its checkpoint, which wakes the objects built
 * with AreaObject. Assertions read animator states, collider trigger flags, the fisher's life and
 * projectile counts after fixed runs of time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Effects;
using peldador.Cydevex.Gates;
using peldador.Cydevex.HookPullable;
using peldador.Cydevex.Inventory.Skins;
using peldador.Cydevex.Views;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Cydevex.Objects;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Props;
using peldador.Cydevex.PushableObject;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Traps;
using peldador.Cydevex.Water;
using peldador.Cydevex.Weapons;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Cydevex.Tests {
	/// Traps, gates, switches, chests and props placed as a level scene holds them, around the fisher.
	public class TrapsTests : EngineTest {
		// The scene's serialized fields (name, value pairs; enums by name), set before the object wakes.

		// A scene object with its components; a root stays inactive (asleep) until the test has set its fields.
		static GameObject Obj(string name, Transform parent, params Type[] components) {
			// A root is deactivated at once so nothing added next wakes before Live. A child is
			// parented with its local transform kept as given and stays active itself, so it wakes
			// together with its root.
			var go = new GameObject(name);
			if (parent == null) go.SetActive(false); else go.transform.SetParent(parent, false);
			foreach (Type type in components) go.AddComponent(type);
			return go;
		}

		/// <summary>
		/// Set returns the component it was given, so Add can hand back the typed component and
		/// calls can chain.
		/// </summary>
		static T Add<T>(GameObject go, params object[] fields) where T : Component { return Set(go.AddComponent<T>(), fields); }

		/// <summary>
		/// Activation comes last, after every field is set, because it is what wakes the root and
		/// its children.
		/// </summary>
		static GameObject Live(GameObject go) { go.SetActive(true); return go; }

		// A level object its area wakes and activates.
		static GameObject AreaObject(string name, float x, float z, params Type[] components) {
			// Every area object gets a SpriteRenderer and an AreaObjectLifetimeController before
			// any extra components. It starts inactive at the given x and z, with y at 0.
			GameObject go = Obj(name, null, new[] { typeof(SpriteRenderer), typeof(AreaObjectLifetimeController) }.Concat(components).ToArray());
			go.transform.position = new Vector3(x, 0, z);
			return go;
		}

		// The level scene opened as the player opens it: its start object boots every system and loads the sound banks.
		static void Boot() {
			SceneManager.SetActiveSceneName("Level_1_3");
			new GameObject("Start").AddComponent<StartScript>();
			// The camera root gets all three components while inactive and wakes with them
			// together.
			Live(Obj("Camera", null, typeof(Camera), typeof(CameraShaker), typeof(GameCamera)));
			new GameObject("Sorter").AddComponent<OrderInLayerSorter>();
		}

		// The level's area manager over its tile map: entering at the checkpoint wakes what lies in the first area.
		static void EnterLevel() {
			var map = new GameObject("TileMap").AddComponent<tk2dTileMap>();
			map.data = ScriptableObject.CreateInstance<tk2dTileMapData>();
			map.data.tileSize = Vector3.zero;
			map.renderData = Obj("RenderData", map.transform, typeof(SpriteRenderer));
			map.renderData.GetComponent<SpriteRenderer>().sprite = new Sprite();
			map.renderData.transform.localScale = new Vector3(2560, 1, 2036);
			var spawn = Set(new SimpleSpawnPoint(), "_alias", "CHECKPOINT");
			// The single area spans 1 to 2 on both axes and holds only the CHECKPOINT spawn point.
			var area = new AreaDefinition(new AreaIdentification(1, 2, 1, 2), new[] { spawn }, null);
			// The container and the definitions are set on the manager before
			// InitializeInCurrentSpawnPoint. Tests here build their objects first and call
			// EnterLevel near the end, so the area starts with them present.
			Add<AreaManager>(new GameObject("AreaManager"), "_areaContainer", map.gameObject.AddComponent<Tk2dAreaContainer>(), "_areaDefinitions", new[] { area }).InitializeInCurrentSpawnPoint();
		}

		// The fisher, as the level brings him in from his prefab.
		static MainCharacter Fisher(float x, float z) {
			// The fisher carries whatever the MainCharacter prefab holds; only his position is
			// changed.
			var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MainCharacter"));
			go.transform.position = new Vector3(x, 0, z);
			return go.GetComponent<MainCharacter>();
		}

		static Collider Body(MainCharacter fisher) { return fisher.SceneColliderContainer.Collider; }

		static Collider Slash() {
			// This is a separate object with a box collider on the Wall layer, a BushInteractor
			// and a PropParticleEmitter. Tests pass its collider as what touches switches, levers,
			// chests and pads.
			GameObject slash = Live(Obj("Slash", null, typeof(BoxCollider), typeof(BushInteractor), typeof(PropParticleEmitter)));
			slash.layer = (int)Layers.Wall;
			return slash.GetComponent<Collider>();
		}

		// The fishing rod's slasher hands each slash on to what it hits.
		static void Slashed(GameObject target) {
			// The receiver is called directly with a Collision built on a new slash collider. The
			// 0.3 s run lets the hit's effects apply before the caller checks.
			target.GetComponent<SlashReceiver>().OnReceiveWithOnCollisionEnter(new Collision(Slash()), 1);
			EngineLoop.RunSeconds(0.3f);
		}

		/// <summary>
		/// A curve from 0 to 1 that is linear, so anything driven by it moves at a constant rate.
		/// </summary>
		static CustomCurve Linear() { return Set(new CustomCurve(), "_curve", AnimationCurve.Linear(0, 0, 1, 1)); }

		static Animator Playing(string root, string state) {
			// Returns the first animator under the named root whose base layer, index 0, is in the
			// given state, or null; most checks just compare with null.
			return Object.FindObjectsOfType<Animator>().FirstOrDefault(a => a.transform.root.name == root && a.GetCurrentAnimatorStateInfo(0).IsName(state));
		}

		/// <summary>
		/// Particle systems are matched by name prefix, not by exact name.
		/// </summary>
		static bool ParticlePlaying(string alias) { return Object.FindObjectsOfType<ParticleSystem>().Any(p => p.name.StartsWith(alias) && p.isPlaying); }

		// A floor switch: its sprite beside it under one parent.
		static GameObject FloorSwitch(string type = "FixedPress", float x = 0) {
			GameObject root = Obj("FloorSwitch", null, typeof(SpriteRenderer));
			root.transform.position = new Vector3(x, 0, 0);
			// Press and Warned are given this child, not the root; it wakes when Live activates
			// the root.
			GameObject go = Obj("Switch", root.transform, typeof(BoxCollider));
			Add<Switch>(go, "_switchType", type);
			Live(root);
			return go;
		}

		static void Press(GameObject floorSwitch, Collider foot) {
			foot.transform.position = floorSwitch.transform.position;
			// The collider is moved onto the switch and OnTriggerEnter is sent by message; no
			// physics step runs.
			floorSwitch.SendMessage("OnTriggerEnter", foot);
		}

		static GameObject Lever(float deactivationTime) {
			GameObject go = Obj("TimedLever", null);
			// The lever sprite is a child the LeverSwitch holds. The gate test below traces how
			// long a deactivation time of 2 keeps its gate open.
			Add<LeverSwitch>(go, "_rotatableLever", Obj("Lever", go.transform, typeof(SpriteRenderer)), "_deactivationTime", deactivationTime);
			return Live(go);
		}

		static Warnable Warned(GameObject go, string mode, params GameObject[] warners) {
			// The warners become the list whose clear states decide this Warnable. The mode is
			// given by its enum name, And or Or.
			return Add<Warnable>(go, "_elementsNeededToClear", warners.ToList(), "_conditionMode", mode);
		}

		static T BuildGate<T>(string mode, params GameObject[] warners) where T : Gate {
			// The gate gets a Warnable, then a base, a broadcasting collider, three animated bars
			// and a particles root, with the gate component added last. The whole stays inactive
			// for the caller to finish and make live.
			GameObject go = Obj(typeof(T).Name, null);
			Warned(go, mode, warners);
			Obj("Base", go.transform, typeof(SpriteRenderer), typeof(GateBase));
			Obj("Collider", go.transform, typeof(BoxCollider), typeof(ColliderBroadcaster));
			GameObject bars = Obj("Bars", go.transform, typeof(GateBarsRoot));
			for (int i = 0; i < 3; i++) Obj("Bar", bars.transform, typeof(Animator), typeof(GateAnimationBridge));
			Obj("Particles", go.transform, typeof(GateParticlesRoot));
			return Add<T>(go, "_cameraCurve", Linear());
		}

		/// <summary>
		/// The root has no BoxCollider, so the first one found is the Collider child's. The gate
		/// reads as open when that collider is a trigger.
		/// </summary>
		static bool IsOpen(Gate gate) { return gate.GetComponentInChildren<BoxCollider>().isTrigger; }

		/// <summary>
		/// Every bar must be in the state; BuildGate gives each gate three bars.
		/// </summary>
		static bool BarsPlay(Gate gate, string state) { return gate.GetComponentsInChildren<Animator>().All(bar => bar.GetCurrentAnimatorStateInfo(0).IsName(state)); }

		// The bars' clips end with an animation event; the camera then returns and time runs again.
		static void FinishBars(Gate gate, string state, string clipEvent) {
			// Waits for all bars to reach the state, sends each bar bridge the event its clip
			// raises, then waits until timeScale is back at 1.
			Assert.True(EngineLoop.RunUntil(() => BarsPlay(gate, state), 200));
			foreach (GateAnimationBridge bar in gate.GetComponentsInChildren<GateAnimationBridge>()) bar.SendMessage(clipEvent);
			Assert.True(EngineLoop.RunUntil(() => Time.timeScale == 1f, 200));
		}

		[Fact]
		public void GateOpensWhenAllItsSwitchesOrAnyOfItsWarnersAreClearAndClosesWhenTheTimedLeverRunsOut() {
			Boot();
			GameObject a = FloorSwitch(), b = FloorSwitch(), c = FloorSwitch();
			GameObject totem = Obj("Totem", null, typeof(SlashReceiver), typeof(HitTintApply));
			Obj("Body", totem.transform, typeof(Animator));
			// With three state sprites, the third slash is the one that clears the totem.
			Live(Add<Totem>(totem, "_statesSprites", new[] { new Sprite(), new Sprite(), new Sprite() }, "_bodySpriteRenderer", totem.AddComponent<SpriteRenderer>()).gameObject);
			GameObject lever = Lever(2f);
			// The And gate needs both a and b pressed. The Or gate needs c or the totem clear. The
			// lever alone drives the third gate.
			Gate andGate = Live(BuildGate<Gate>("And", a, b).gameObject).GetComponent<Gate>();
			Gate orGate = Live(BuildGate<Gate>("Or", c, totem).gameObject).GetComponent<Gate>();
			Gate leverGate = Live(BuildGate<Gate>("And", lever).gameObject).GetComponent<Gate>();
			EnterLevel();

			// One press leaves the And gate shut. The second press opens it within the same call
			// and stops time at 0 until the bars finish.
			Press(a, Slash());
			EngineLoop.Run(10);
			Assert.False(IsOpen(andGate));
			Press(b, Slash());
			Assert.True(IsOpen(andGate));
			Assert.Equal(0f, Time.timeScale);
			FinishBars(andGate, "OpenGate", "OnGateBarOpened");

			// Two slashes leave the totem not clear. The third clears it, which is enough for Or
			// since c is never pressed.
			Slashed(totem);
			Slashed(totem);
			Assert.False(IsOpen(orGate));
			Slashed(totem);
			Assert.True(IsOpen(orGate));
			FinishBars(orGate, "OpenGate", "OnGateBarOpened");

			// Traced with deactivation time 2: the gate is open 0.4 s after the slash and still
			// open after a further 1.5 s plus the bar wait. It is shut within another 0.6 s and
			// its bars then play CloseGate.
			lever.SendMessage("OnTriggerEnter", Slash());
			EngineLoop.RunSeconds(0.4f);
			Assert.True(IsOpen(leverGate));
			FinishBars(leverGate, "OpenGate", "OnGateBarOpened");
			EngineLoop.RunSeconds(1.5f);
			Assert.True(IsOpen(leverGate));
			EngineLoop.RunSeconds(0.6f);
			Assert.False(IsOpen(leverGate));
			FinishBars(leverGate, "CloseGate", "OnGateBarClosed");
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void RedYellowLeversTurnTogetherAndToggleTheColouredGates() {
			Boot();
			var levers = new RedYellowSwitch[2];
			for (int i = 0; i < 2; i++) {
				GameObject go = Obj("ColouredLever", null);
				levers[i] = Add<RedYellowSwitch>(go, "_rotatableLever", Obj("Lever", go.transform, typeof(SpriteRenderer)));
				Live(go);
			}
			RedYellowGate yellow = BuildGate<RedYellowGate>("And"), red = BuildGate<RedYellowGate>("And");
			// Only the red gate gets a colour by name; the yellow one is left unset. At start the
			// yellow gate is open and the red one shut.
			Live(Set(red, "_gateColor", "Red").gameObject);
			Live(yellow.gameObject);
			new GameObject("ColoredGatesManager").AddComponent<ColoredGatesManager>();
			EnterLevel();
			Assert.True(IsOpen(yellow) && !IsOpen(red));

			// Slashing one lever turns the other too, so its colour follows, and the open gate
			// swaps. A slash on the other lever swaps everything back.
			levers[0].SendMessage("OnTriggerEnter", Slash());
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal(RedYellowSwitch.eColoredGateColors.Red, levers[1].CurrentColor);
			Assert.True(!IsOpen(yellow) && IsOpen(red));
			EngineLoop.RunSeconds(0.5f);
			Assert.True(BarsPlay(red, "OpenGate") && BarsPlay(yellow, "CloseGate"));

			levers[1].SendMessage("OnTriggerEnter", Slash());
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal(RedYellowSwitch.eColoredGateColors.Yellow, levers[0].CurrentColor);
			Assert.True(IsOpen(yellow) && !IsOpen(red));
			Assert.Empty(EngineLoop.Exceptions);
		}

		static GameObject SpikeTrap<T>(float x, float z, Transform parent = null) where T : SpikedTrap {
			GameObject go = AreaObject(typeof(T).Name, x, z, typeof(BoxCollider));
			// The trap's collider is 100 by 20 by 100. SetParent keeps world position, so the
			// given x and z hold under a chain. The trap component is added after its Spikes
			// animator child.
			go.GetComponent<BoxCollider>().size = new Vector3(100, 20, 100);
			go.transform.SetParent(parent, true);
			Obj("Spikes", go.transform, typeof(Animator));
			go.AddComponent<T>();
			return go;
		}

		static void Step(MainCharacter fisher, GameObject trap) {
			// The fisher is put on the trap and his body collider is sent as OnTriggerEnter, with
			// no physics contact simulated.
			fisher.transform.position = trap.transform.position;
			trap.SendMessage("OnTriggerEnter", Body(fisher));
		}

		[Fact]
		public void TimedSpikesPopAndRetractOnTheirTimesAndHurtOnlyWhileUpAndTouchedSpikesPopShortlyAfter() {
			Boot();
			GameObject timed = SpikeTrap<TimedSpikedTrap>(300, 300);
			// The trap is configured while still inactive. With SetConfigs(1, 0.5, 0.2) the test
			// sees no Pop at 0.1 s, Pop by 0.3 s and Push by 0.8 s.
			timed.GetComponent<TimedSpikedTrap>().SetConfigs(1f, 0.5f, 0.2f);
			GameObject touched = Live(SpikeTrap<SensitiveSpikedTrap>(700, 300));
			Live(timed);
			MainCharacter fisher = Fisher(900, 900);
			EnterLevel();
			int life = fisher.CurrentLife;

			EngineLoop.RunSeconds(0.1f);
			Assert.Null(Playing(timed.name, "Pop"));
			EngineLoop.RunSeconds(0.2f);
			Assert.NotNull(Playing(timed.name, "Pop"));
			EngineLoop.RunSeconds(0.5f);
			Assert.NotNull(Playing(timed.name, "Push"));
			// Stepping in while the spikes are down costs no life. Since the fisher stays on the
			// trap, the next Pop takes one.
			Step(fisher, timed);
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal(life, fisher.CurrentLife);
			Assert.True(EngineLoop.RunUntil(() => Playing(timed.name, "Pop") != null, 60));
			Assert.Equal(life - 1, fisher.CurrentLife);

			EngineLoop.RunSeconds(1.6f);
			// After the first step no Pop shows 0.5 s later. After the second step the trap pops
			// within 0.2 s and the fisher has lost two lives in all.
			Step(fisher, touched);
			EngineLoop.RunSeconds(0.5f);
			Assert.Null(Playing(touched.name, "Pop"));
			Step(fisher, touched);
			EngineLoop.RunSeconds(0.2f);
			Assert.NotNull(Playing(touched.name, "Pop"));
			Assert.Equal(life - 2, fisher.CurrentLife);
			EngineLoop.RunSeconds(1.5f);
			Assert.NotNull(Playing(touched.name, "Push"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ChainedSpikesPopInTurnAndGlowingSpikesRiseOnlyOnceTheirGlowEnds() {
			Boot();
			GameObject chain = Obj("TrapTrain", null);
			Add<TrapTrain>(chain, "_activatedTime", 0.5f, "_deactivatedTime", 1.5f, "_interval", 0.5f, "_trapSpacing", 100f);
			// The traps are built at x 300, 250 and 200 under the inactive chain. OnValidate, sent
			// once the chain is live, respaces them 100 apart to 400, 300 and 200.
			for (int i = 0; i < 3; i++) Live(SpikeTrap<TimedSpikedTrap>(300 - 50 * i, 300, chain.transform)).name = "Spikes" + i;
			Live(chain).SendMessage("OnValidate");
			Assert.Equal(new[] { 400f, 300f, 200f }, chain.GetComponentsInChildren<TimedSpikedTrap>().Select(t => t.transform.position.x));
			GameObject glowing = SpikeTrap<CydevexSpikedTrap>(600, 600);
			// Each glow part starts fully transparent and is set on the trap by the field name it
			// carries, so Find can fetch it by that name later.
			foreach (string part in new[] { "_baseGlowObj", "_spikeGlowObj", "_spikeObj" }) {
				GameObject obj = Obj(part, glowing.transform, typeof(SpriteRenderer));
				obj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
				Set(glowing.GetComponent<CydevexSpikedTrap>(), part, obj);
			}
			Live(glowing);
			EnterLevel();

			// Joins, in hierarchy order, the names of the traps whose Spikes animator is in Pop. A
			// single name means exactly one trap is up.
			Func<string> popped = () => string.Join(" ", chain.GetComponentsInChildren<Animator>().Where(a => a.GetCurrentAnimatorStateInfo(0).IsName("Pop")).Select(a => a.transform.parent.name));
			// The chain pops from the last child back to the first, one per 0.5 s interval:
			// Spikes2 at 0.1 s, Spikes1 at 0.6 s, Spikes0 at 1.1 s.
			EngineLoop.RunSeconds(0.1f);
			Assert.Equal("Spikes2", popped());
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal("Spikes1", popped());
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal("Spikes0", popped());

			SpriteRenderer spike = glowing.transform.Find("_spikeObj").GetComponent<SpriteRenderer>();
			// After activation the spike sprite stays transparent through 2 s and is opaque white
			// by 2.7 s. After deactivation it is transparent again within 1.5 s.
			glowing.GetComponent<CydevexSpikedTrap>().SetSpikesActivation(true);
			EngineLoop.RunSeconds(2f);
			Assert.Equal(0f, spike.color.a);
			EngineLoop.RunSeconds(0.7f);
			Assert.Equal(Color.white, spike.color);
			glowing.GetComponent<CydevexSpikedTrap>().SetSpikesActivation(false);
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal(0f, spike.color.a);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void RotatingTrapSpinsOnlyWhileItsTimedLeverHoldsItsWarnableClearAndHurtsOnContact() {
			Boot();
			GameObject lever = Lever(1.5f);
			// With the lever off, the Warnable is not clear and the root has not turned after a
			// second.
			GameObject go = AreaObject("RotatoryTrap", 600, 500);
			Warned(go, "And", lever);
			Add<RotatoryTrap>(go, "_degreesPerSecond", 90f);
			GameObject root = Obj("Root", go.transform, typeof(RotatoryTrapRotatingRoot));
			Obj("Pole", root.transform, typeof(RotatoryTrapPole), typeof(SpriteRenderer));
			GameObject spikes = Obj("Spikes", root.transform, typeof(RotatoryTrapPiece), typeof(BoxCollider), typeof(ColliderBroadcaster));
			Live(go);
			MainCharacter fisher = Fisher(800, 800);
			EnterLevel();
			EngineLoop.RunSeconds(1f);
			Assert.Equal(Quaternion.identity, root.transform.rotation);

			// At 90 degrees per second, 1.3 s after the slash gives about 90 degrees. The lever's
			// 1.5 s then runs out at 1.5 × 90 = 135 degrees, inside 130 to 140, and the root holds
			// there.
			lever.SendMessage("OnTriggerEnter", Slash());
			EngineLoop.RunSeconds(1.3f);
			Assert.InRange(Quaternion.Angle(Quaternion.identity, root.transform.rotation), 80f, 100f);
			EngineLoop.RunSeconds(2f);
			Assert.InRange(Quaternion.Angle(Quaternion.identity, root.transform.rotation), 130f, 140f);
			Quaternion stopped = root.transform.rotation;
			EngineLoop.RunSeconds(1f);
			Assert.Equal(stopped, root.transform.rotation);
			int life = fisher.CurrentLife;
			// A stay contact on the spikes piece takes one life even with the trap stopped.
			spikes.SendMessage("OnTriggerStay", Body(fisher));
			Assert.Equal(life - 1, fisher.CurrentLife);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>
		/// Returns the projectiles of that type that can be found at the moment of the call.
		/// </summary>
		static T[] Flying<T>() where T : AbstractProjectile { return Object.FindObjectsOfType<T>(); }

		[Fact]
		public void TurretFiresOnItsIntervalItsSpikesHurtTheFisherAndTheRemoteOneFiresOnlyWhileItsSwitchIsPressed() {
			Boot();
			// The spike turret fires every second facing East. The remote one faces West and is
			// tied to a VolatilePress pad through its Warnable.
			Live(Add<TimedSpikeTurret>(AreaObject("SpikeTurret", 300, 500), "_fireInterval", 1f, "_facing", "East").gameObject);
			GameObject pad = FloorSwitch("VolatilePress", 100);
			GameObject remote = AreaObject("FireballTurret", 900, 800);
			Warned(remote, "And", pad);
			Add<TimedFireballShootingTrap_Remote>(remote, "_fireInterval", 1f, "_facing", "West");
			Live(remote);
			MainCharacter fisher = Fisher(600, 100);
			EnterLevel();

			EngineLoop.RunSeconds(0.1f);
			// One spike is out 0.1 s in. It covers 300 to 400 units over the next 0.5 s, and a
			// second spike is out by 1.1 s.
			SpikeProjectile spike = Flying<SpikeProjectile>().Single();
			float x = spike.transform.position.x;
			EngineLoop.RunSeconds(0.5f);
			Assert.InRange(spike.transform.position.x, x + 300f, x + 400f);
			EngineLoop.RunSeconds(0.5f);
			Assert.Equal(2, Flying<SpikeProjectile>().Length);
			Assert.Empty(Flying<FireballTrapProjectile>());
			int life = fisher.CurrentLife;
			// A hit on the fisher costs one life and removes that spike, leaving one.
			spike.SendMessage("OnTriggerEnter", Body(fisher));
			Assert.Equal(life - 1, fisher.CurrentLife);
			Assert.Single(Flying<SpikeProjectile>());

			Collider foot = Slash();
			// After 1.5 s with the foot on the pad, two fireballs are out. Moving the foot far off
			// leaves the count at two after another 2 s.
			Press(pad, foot);
			EngineLoop.RunSeconds(1.5f);
			Assert.Equal(2, Flying<FireballTrapProjectile>().Length);
			foot.transform.position = new Vector3(1000, 0, 1000);
			EngineLoop.RunSeconds(2f);
			Assert.Equal(2, Flying<FireballTrapProjectile>().Length);

			// Pressed again, the Warnable is clear after one step. Destroying the foot's object
			// turns it back to not clear within 0.1 s.
			Press(pad, foot);
			EngineLoop.Step();
			Assert.True(remote.GetComponent<Warnable>().GetClearState());
			Object.Destroy(foot.gameObject);
			EngineLoop.RunSeconds(0.1f);
			Assert.False(remote.GetComponent<Warnable>().GetClearState());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void EnergyTurretSpawnsOrbsAtTheFisherAndAnOrbSlashedBackBreaksItAndOpensItsGate() {
			Boot();
			// The turret is made live inside BuildGate's call, so it is the gate's only warner.
			// Its poles and bright animators are passed in as fields.
			GameObject go = AreaObject("EnergyTurret", 600, 600, typeof(HitTintApply), typeof(Warner));
			GameObject poles = Obj("Poles", go.transform, typeof(SpriteRenderer), typeof(Animator), typeof(EnergyTurretPoles));
			GameObject bright = Obj("Bright", go.transform, typeof(Animator), typeof(EnergyTurretBright));
			Add<EnergyTurret>(go, "_polesAnimator", poles.GetComponent<Animator>(), "_brightAnimator", bright.GetComponent<Animator>());
			Gate gate = BuildGate<Gate>("And", Live(go));
			Live(gate.gameObject);
			Fisher(600, 200);
			EnterLevel();

			// The poles start opening within two frames, and their finish event is sent by hand.
			// The orb then moves toward the fisher at lower z, by more than 20 in 3 s.
			EngineLoop.Run(2);
			Assert.NotNull(Playing("EnergyTurret", "OpenPoles"));
			poles.SendMessage("AnimEvent_FinishedOpening");
			EngineLoop.Run(2);
			var orb = Object.FindObjectOfType<CydevexBossPingPongProjectile>();
			float z = orb.transform.position.z;
			EngineLoop.RunSeconds(3f);
			Assert.True(orb.transform.position.z < z - 20f);

			// An orb slashed back leads to the turret's BreakPoles state, and by then the gate is
			// open.
			orb.GetComponentInChildren<SlashReceiver>().OnReceiveWithOnTriggerEnter(Slash(), 1);
			Assert.True(EngineLoop.RunUntil(() => Playing("EnergyTurret", "BreakPoles") != null, 600));
			Assert.True(IsOpen(gate));
			Assert.Empty(EngineLoop.Exceptions);
		}

		static T Mover<T>(string name, float x, float z, string axis, float distance, float duration, params GameObject[] warners) where T : AbstractMovingElement {
			// The mover runs between points 0 and distance along its axis, each leg taking the
			// given duration on a linear curve. With no warners the list is empty; the spiked
			// block, given none, moves from the start.
			GameObject go = AreaObject(name, x, z);
			Warned(go, "And", warners);
			return Add<T>(go, "_curve", Linear(), "_initialMovementAxis", axis, "_movementPoints", new List<float> { 0, distance }, "_movementDurations", new List<float> { duration, duration });
		}

		[Fact]
		public void MovingPlatformFollowsItsPointsOnlyOnceItsSwitchIsOnAndTheSpikedBlockHurts() {
			Boot();
			GameObject pad = FloorSwitch();
			// The platform moves 200 along X with 2 s per leg, gated by the pad. Its colliders
			// root starts inactive.
			var platform = Mover<MovingPlatform>("MovingPlatform", 400, 400, "X", 200, 2, pad);
			Set(platform, "_platformSpriteObj", Obj("Sprite", platform.transform, typeof(SpriteRenderer)));
			Obj("Colliders", platform.transform, typeof(MovingPlatformCollidersRoot)).SetActive(false);
			var block = Mover<MovingSpikedBlock>("MovingSpikedBlock", 800, 200, "Z", 300, 1);
			GameObject spikes = Obj("Spikes", block.transform, typeof(BoxCollider), typeof(ColliderBroadcaster));
			Obj("Body", block.transform, typeof(BoxCollider), typeof(ColliderBroadcaster));
			Live(platform.gameObject);
			Live(block.gameObject);
			MainCharacter fisher = Fisher(100, 900);
			EnterLevel();
			EngineLoop.RunSeconds(1f);
			// Traced: before the press x stays at 400. With 200 over 2 s at a constant rate, x is
			// 400 + 100 = 500 at 1 s, about 600 at 2 s, and back near 400 after the 2 s return
			// leg.
			Assert.Equal(400f, platform.transform.position.x, 3);

			Press(pad, Slash());
			EngineLoop.RunSeconds(1f);
			Assert.InRange(platform.transform.position.x, 490f, 510f);
			EngineLoop.RunSeconds(1f);
			Assert.InRange(platform.transform.position.x, 595f, 600f);
			EngineLoop.RunSeconds(2f);
			Assert.InRange(platform.transform.position.x, 400f, 405f);
			Assert.NotEqual(200f, block.transform.position.z);
			int life = fisher.CurrentLife;
			// A collision on the block's spikes child costs one life.
			spikes.SendMessage("OnCollisionEnter", new Collision(Body(fisher)));
			Assert.Equal(life - 1, fisher.CurrentLife);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ThreeSlashesOpenTheChestAndUnlockItsSkinShownInItsView() {
			Boot();
			// The on-screen controller is created so it can be seen hidden while the chest opens
			// and shown again after the unlock view closes.
			OnScreenController.Create();
			GameObject go = Obj("Chest", null);
			Obj("Body", go.transform, typeof(Animator), typeof(ChestAnimationBridge));
			// The skin is given by its enum name. The item renderer is a child of the chest and
			// the opening exit is the chest's own transform.
			var chest = Add<Chest>(go, "_mainCharacterSkin", "Armor", "_itemSpriteRenderer", Obj("Item", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(), "_chestOpeningExit", go.transform);
			Live(go);
			bool opened = false;
			chest.ChestOpened += c => opened = true;
			Assert.NotNull(Playing("Chest", "ClosedChest"));

			// Two slashes only damage the chest. The third raises ChestOpened, unlocks Armor in
			// the save, plays the opening particles and hides the on-screen controls.
			Slashed(go);
			Slashed(go);
			Assert.NotNull(Playing("Chest", "Damage"));
			Assert.False(opened || SaveManager.IsMainCharacterSkinUnlocked(MainCharacterSkins.Armor));
			Slashed(go);
			Assert.True(opened);
			Assert.NotNull(Playing("Chest", "OpeningChest"));
			Assert.True(SaveManager.IsMainCharacterSkinUnlocked(MainCharacterSkins.Armor));
			Assert.True(ParticlePlaying("ChestOpening"));
			Assert.False(OnScreenController.IsShowing);

			// The end of the opening clip is signalled by hand. Escape held for one step then
			// dismisses the ItemUnlockedView, and the chest settles in OpenedChest with the
			// controls shown again.
			go.GetComponentInChildren<ChestAnimationBridge>().OnOpeningAnimationEnded();
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<ItemUnlockedView>() != null, 120));
			EngineLoop.RunSeconds(1f);
			Input.SetKey(KeyCode.Escape, true);
			EngineLoop.Step();
			Input.SetKey(KeyCode.Escape, false);
			Assert.True(EngineLoop.RunUntil(() => Playing("Chest", "OpenedChest") != null, 120));
			Assert.True(OnScreenController.IsShowing);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void TheFishersSlashShakesABushAndSparksARockAStatueHePushesReportsPushingAndPushingABoxCompletesTheTinyFishsObjective() {
			Boot();
			GameObject bush = AreaObject("Bush", 500, 500, typeof(BoxCollider));
			Obj("Animation", bush.transform, typeof(Animator));
			Live(bush).AddComponent<Bush>();
			GameObject rock = Obj("Rock", null);
			Obj("Collider", rock.transform, typeof(ColliderBroadcaster));
			Live(rock).AddComponent<Rock>();
			GameObject statue = Live(Obj("Statue", null, typeof(Rigidbody), typeof(BoxCollider), typeof(PushableStatue)));
			GameObject spot = Obj("BoxSpot", null), box = Obj("Box", spot.transform, typeof(Rigidbody), typeof(BoxCollider));
			Add<PushableBox>(box, "_tilemapColliderObj", Obj("TilemapCollider", box.transform, typeof(BoxCollider)));
			var boxTarget = Add<TinyFishHighlightable_Box>(spot, "_highlightTriggerObject", Obj("HighlightTrigger", spot.transform, typeof(BoxCollider), typeof(ColliderBroadcaster)));
			Live(spot);
			MainCharacter fisher = Fisher(420, 800);
			EnterLevel();

			// Space held for one step starts the rod's slash. After 0.12 s the slasher's projected
			// collider exists and is sent to the bush.
			Transform slasher = fisher.FishingRod.Slasher.transform;
			Input.SetKey(KeyCode.Space, true);
			EngineLoop.Step();
			Input.SetKey(KeyCode.Space, false);
			EngineLoop.RunSeconds(0.12f);
			bush.SendMessage("OnTriggerEnter", slasher.GetComponent<ColliderProjector>().CreatedCollider);
			Assert.NotNull(Playing("Bush", "Shake"));
			Assert.True(ParticlePlaying("BushHit"));
			// The rock receives the slasher's SlashSceneCollider as a collision, through its
			// ColliderBroadcaster child.
			rock.GetComponentInChildren<ColliderBroadcaster>().SendMessage("OnCollisionEnter", new Collision(slasher.Find("SlashSceneCollider").GetComponent<Collider>()));
			Assert.True(ParticlePlaying("StoneHit"));

			int started = 0, stopped = 0;
			// With the fisher's body touching the statue, a velocity of 100 on x raises
			// StartedPushing once. Zero velocity raises StoppedPushing within 0.2 s.
			statue.GetComponent<PushableStatue>().StartedPushing += (s, e) => started++;
			statue.GetComponent<PushableStatue>().StoppedPushing += (s, e) => stopped++;
			EngineLoop.RunSeconds(0.2f);
			statue.SendMessage("OnCollisionEnter", new Collision(Body(fisher)));
			statue.GetComponent<Rigidbody>().velocity = new Vector3(100, 0, 0);
			EngineLoop.RunSeconds(0.5f);
			Assert.True(started == 1 && stopped == 0);
			statue.GetComponent<Rigidbody>().velocity = Vector3.zero;
			EngineLoop.RunSeconds(0.2f);
			Assert.Equal(1, stopped);

			bool pushedEnough = false;
			boxTarget.HighlightableObjectiveCompleted += (s, e) => pushedEnough = true;
			box.SendMessage("OnCollisionEnter", new Collision(Body(fisher)));
			Input.SetKey(KeyCode.RightArrow, true);
			// Each frame the box is put 60 ahead of the fisher on x as he walks right, until the
			// objective fires or RunUntil gives up.
			Assert.True(EngineLoop.RunUntil(() => { box.transform.position = fisher.Position + new Vector3(60, 0, 0); return pushedEnough; }, 120));
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void WaterDecalsWavesAndCoastAnimateOnceTheirAreaWakesAndFishSwimAcross() {
			Boot();
			GameObject decal = AreaObject("WaterDecal", 500, 500), wave = AreaObject("Wave", 600, 500), coast = AreaObject("Coast", 700, 500);
			// Each water object gets an Animation child with an Animator before it is made live.
			// The sea wave and the fish are not area objects.
			foreach (GameObject go in new[] { decal, wave, coast }) Obj("Animation", go.transform, typeof(Animator));
			Live(decal).AddComponent<WaterDecal>();
			Live(wave).AddComponent<CalmWaveMovementBehaviour>();
			Live(coast).AddComponent<WaterCoast>();
			Live(Obj("SeaWave", null, typeof(Animator), typeof(RegularWaveAnimBehaviour)));
			GameObject fish = Obj("SwimmingFish", null);
			Obj("Body", fish.transform, typeof(Animator)).transform.rotation = Quaternion.Euler(0, 0, 90);
			Add<SwimmingFish>(Live(fish), "_movementSpeed", 100f);
			GameObject rock = Live(AreaObject("Rock", 800, 500));
			// Nothing animates before the area wakes its objects.
			Assert.Null(Playing("WaterDecal", "DecalAnimation"));

			EnterLevel();
			EngineLoop.RunSeconds(1f);
			Assert.StartsWith("WaterDecal", decal.GetComponentInChildren<SpriteRenderer>().sprite.name);
			Assert.NotNull(Playing("WaterDecal", "DecalAnimation"));
			Assert.NotNull(Playing("Wave", "CalmWaveMovement"));
			Assert.NotNull(Playing("Coast", "WaterCoast"));
			Assert.NotNull(Playing("SeaWave", "Wave"));
			Assert.NotNull(Playing("SwimmingFish", "SwimmingFish"));
			// The fish starts at the origin, so 1 s at 100 units per second puts it near x 100.
			// The bare rock checks that area objects reach Activated.
			Assert.InRange(fish.transform.position.x, 95f, 105f);
			Assert.Equal(ObjectLifetimeState.Activated, rock.GetComponent<AreaObjectLifetimeController>().CurrentState);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
