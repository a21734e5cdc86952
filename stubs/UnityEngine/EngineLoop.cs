// Stand-in for Unity's player loop and Time: the host (player/ or a test) drives frames with EngineLoop.Step/Run;
// each frame sends Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate and the destroy messages by reflection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		internal static float sFrameDelta = 1f / 60f, sTime, sUnscaledTime, sFixedTime, sLevelLoadTime;
		internal static bool sInFixed;
		public static float deltaTime { get { return sInFixed ? fixedDeltaTime : sFrameDelta * timeScale; } }
		/// <summary>
		/// Returns the unsmoothed deltaTime in this stub, unlike Unity, where smoothDeltaTime is a
		/// smoothed average over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get { return sFrameDelta; } }
		public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
		public static float time { get { return sInFixed ? sFixedTime : sTime; } }
		public static float fixedTime { get { return sFixedTime; } }
		public static float unscaledTime { get { return sUnscaledTime; } }
		/// <summary>
		/// Counts only the stepped frame time in this stub, the same as unscaledTime, unlike Unity,
		/// where realtimeSinceStartup reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return sUnscaledTime; } }
		public static float timeSinceLevelLoad { get { return sTime - sLevelLoadTime; } }
		public static int frameCount { get; internal set; }
	}

	internal static class Messages {
		static readonly ConcurrentDictionary<(Type, string), MethodInfo> sCache = new ConcurrentDictionary<(Type, string), MethodInfo>();
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static MethodInfo Find(Type type, string name) {
			return sCache.GetOrAdd((type, name), key => {
				for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					MethodInfo m = t.GetMethods(ALL).Where(x => x.Name == key.Item2 && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
						.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
					if (m != null) return m;
				}
				return null;
			});
		}

		public static object Call(object target, string name, object arg = null, bool withArg = false) {
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			try {
				object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				if (result is IEnumerator routine && target is MonoBehaviour mb && (name == "Start" || withArg)) mb.StartCoroutine(routine);
				return result;
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		public static bool Send(GameObject go, string name, object arg) {
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.mComponents.ToArray()) {
				if (!(c is MonoBehaviour) || c.mDestroyed || Find(c.GetType(), name) == null) continue;
				received = true;
				Call(c, name, arg, true);
			}
			return received;
		}
	}

	/// The frame loop that the host drives.
	public static class EngineLoop {
		internal sealed class Invocation { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }

		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly List<ParticleSystem> sParticleSystems = new List<ParticleSystem>();
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static readonly List<(Object obj, float time)> sTimedDestroys = new List<(Object, float)>();
		static float sFixedAccumulator;
		public static event Action<string> Log;
		/// What the game's callbacks threw since the last Reset (Unity logs them and goes on).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		internal static void ReportException(Exception e) { Exceptions.Add(e); }

		internal static void Write(string line) { if (Log != null) Log(line); else Console.WriteLine(line); }

		/// Clears the whole engine state: every object, scene, time, input, physics and prefs in memory.
		public static void Reset() {
			foreach (GameObject go in GameObject.sLive.ToArray()) { go.mDestroyed = true; foreach (Component c in go.mComponents) c.mDestroyed = true; }
			GameObject.sLive.Clear();
			ScriptableObject.sLive.Clear();
			sBehaviours.Clear(); sParticleSystems.Clear(); sDestroyQueue.Clear(); Exceptions.Clear(); sTimedDestroys.Clear();
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.sFrameDelta = 1f / 60f;
			Time.sTime = Time.sUnscaledTime = Time.sFixedTime = Time.sLevelLoadTime = 0f; Time.frameCount = 0;
			sFixedAccumulator = 0f;
			SceneManagement.SceneManager.ResetState();
			Input.ResetState();
			Physics.ResetState();
			Resources.ResetState();
			PlayerPrefs.ResetState();
			Social.ResetState();
			Camera.main = null;
		}

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static void RunSeconds(float seconds) { Run(Mathf.CeilToInt(seconds / Time.sFrameDelta)); }
		public static bool RunUntil(Func<bool> condition, int maxFrames) {
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
			return condition();
		}

		public static void Step() {
			Time.frameCount++;
			// Each frame advances by the fixed sFrameDelta, one sixtieth of a second unless
			// changed, rather than by measured wall time as in Unity; Step never reads
			// maximumDeltaTime, so frame time is not capped by it as in Unity.
			float dt = Time.sFrameDelta;
			Time.sUnscaledTime += dt;
			Time.sTime += dt * Time.timeScale;
			CallStarts();
			sFixedAccumulator += dt * Time.timeScale;
			while (sFixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
				sFixedAccumulator -= Time.fixedDeltaTime;
				Time.sFixedTime += Time.fixedDeltaTime;
				Time.sInFixed = true;
				try {
					ForEachActive("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
					RunCoroutines(c => c.mWaiting is WaitForFixedUpdate);
				} finally { Time.sInFixed = false; }
			}
			ForEachActive("Update");
			sParticleSystems.RemoveAll(p => p.mDestroyed);
			foreach (ParticleSystem p in sParticleSystems.ToArray()) if (p.gameObject.activeInHierarchy) Messages.Call(p, "Update");
			RunCoroutines(c => !(c.mWaiting is WaitForFixedUpdate) && !(c.mWaiting is WaitForEndOfFrame));
			RunInvokes();
			ForEachActive("LateUpdate");
			RunCoroutines(c => c.mWaiting is WaitForEndOfFrame);
			foreach (var d in sTimedDestroys.Where(d => d.time <= Time.sTime).ToArray()) { sTimedDestroys.Remove(d); QueueDestroy(d.obj); }
			ProcessDestroys();
			SceneManagement.SceneManager.EndOfFrame();
			Input.EndFrame();
		}

		static void CallStarts() {
			foreach (MonoBehaviour mb in sBehaviours.ToArray()) {
				if (mb.mStarted || mb.mDestroyed || !mb.isActiveAndEnabled) continue;
				mb.mStarted = true;
				Messages.Call(mb, "Start");
			}
		}

		static void ForEachActive(string message) {
			foreach (MonoBehaviour mb in sBehaviours.ToArray()) {
				if (mb.mDestroyed || !mb.isActiveAndEnabled) continue;
				if (!mb.mStarted) { mb.mStarted = true; Messages.Call(mb, "Start"); }
				Messages.Call(mb, message);
			}
		}

		internal static void OnComponentAdded(Component c) {
			if (c is MonoBehaviour mb) sBehaviours.Add(mb);
			if (c is ParticleSystem ps) { sParticleSystems.Add(ps); if (c.gameObject.activeInHierarchy) Messages.Call(ps, "Awake"); }
			if (c.gameObject.activeInHierarchy) Awaken(c);
		}

		static void Awaken(Component c) {
			if (!(c is MonoBehaviour mb)) return;
			if (!mb.mAwoken) { mb.mAwoken = true; Messages.Call(mb, "Awake"); }
			if (!mb.mDestroyed && mb.isActiveAndEnabled) { mb.mEverEnabled = true; Messages.Call(mb, "OnEnable"); }
		}

		internal static void OnHierarchyActiveChanged(GameObject root, bool active) {
			var objects = new List<GameObject>();
			Collect(root, objects);
			foreach (GameObject go in objects)
				foreach (Component c in go.mComponents.ToArray()) {
					if (c.mDestroyed || !(c is MonoBehaviour mb)) continue;
					if (active) Awaken(c);
					else if (mb.enabled && mb.mAwoken) { mb.StopAllCoroutines(); Messages.Call(mb, "OnDisable"); }
				}
		}

		static void Collect(GameObject go, List<GameObject> into) {
			into.Add(go);
			foreach (Transform child in go.transform.mChildren.ToArray())
				if (child.gameObject.mActiveSelf) Collect(child.gameObject, into);
		}

		internal static void OnEnabledChanged(Behaviour b, bool enabled) {
			if (!(b is MonoBehaviour mb)) return;
			if (enabled) Awaken(mb);
			else if (mb.mAwoken) Messages.Call(mb, "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj, float time) { sTimedDestroys.Add((obj, time)); }
		internal static void QueueDestroy(Object obj) { if (!sDestroyQueue.Contains(obj)) sDestroyQueue.Add(obj); }

		static void ProcessDestroys() {
			while (sDestroyQueue.Count > 0) {
				Object obj = sDestroyQueue[0];
				sDestroyQueue.RemoveAt(0);
				if (!obj.mDestroyed) DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj) {
			if (obj is GameObject go) {
				if (go.transform.mParent != null) go.transform.mParent.mChildren.Remove(go.transform);
				DestroyTree(go);
			} else if (obj is Component c) {
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.mComponents.Remove(c);
			} else obj.mDestroyed = true;
		}

		static void DestroyTree(GameObject go) {
			bool active = go.activeInHierarchy;
			foreach (Transform child in go.transform.mChildren.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c, active);
			go.mDestroyed = true;
			GameObject.sLive.Remove(go);
		}

		static void DestroyComponent(Component c, bool active) {
			if (c.mDestroyed) return;
			if (c is MonoBehaviour mb) {
				if (active && mb.enabled && mb.mAwoken) Messages.Call(mb, "OnDisable");
				mb.StopAllCoroutines();
				mb.mInvokes.Clear();
				if (mb.mAwoken) Messages.Call(mb, "OnDestroy");
				sBehaviours.Remove(mb);
			}
			c.mDestroyed = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) {
			owner.mInvokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.sTime + delay, Repeat = repeat });
		}

		static void RunInvokes() {
			foreach (MonoBehaviour mb in sBehaviours.ToArray()) {
				foreach (Invocation inv in mb.mInvokes.ToArray()) {
					if (mb.mDestroyed || inv.Time > Time.sTime || !mb.mInvokes.Contains(inv)) continue;
					if (inv.Repeat > 0f) inv.Time += inv.Repeat; else mb.mInvokes.Remove(inv);
					if (!mb.gameObject.activeInHierarchy) continue;
					Messages.Call(mb, inv.Method);
				}
			}
		}

		static void RunCoroutines(Func<Coroutine, bool> due) {
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
				foreach (Coroutine c in mb.mCoroutines.ToArray())
					if (!c.mDone && due(c) && IsReady(c)) Advance(c);
		}

		static bool IsReady(Coroutine c) {
			switch (c.mWaiting) {
				case WaitForSeconds w: return Time.sTime >= c.mResumeTime;
				case WaitForSecondsRealtime w: return Time.sUnscaledTime >= c.mResumeTime;
				case Coroutine inner: return inner.mDone;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction custom: return !custom.keepWaiting;
				case IEnumerator nested: return true;
				default: return true;
			}
		}

		internal static void Advance(Coroutine c) {
			while (c.mStack.Count > 0) {
				IEnumerator top = c.mStack.Peek();
				bool moved;
				try { moved = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); moved = false; c.mStack.Clear(); break; }
				if (!moved) { c.mStack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.mStack.Push(nested); continue; }
				c.mWaiting = y;
				if (y is WaitForSeconds ws) c.mResumeTime = Time.sTime + ws.mSeconds;
				else if (y is WaitForSecondsRealtime wr) c.mResumeTime = Time.sUnscaledTime + wr.waitTime;
				return;
			}
			c.mDone = true;
			c.mOwner.mCoroutines.Remove(c);
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float mSeconds; public WaitForSeconds(float seconds) { mSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction {
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		/// <summary>
		/// Always false in this stub, unlike Unity, where it stays true until the real-time wait
		/// has passed; EngineLoop instead times this wait through the coroutine's resume time
		/// against unscaled time.
		/// </summary>
		public override bool keepWaiting { get { return false; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction {
		readonly Func<bool> mPredicate;
		public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return !mPredicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction {
		readonly Func<bool> mPredicate;
		public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return mPredicate(); } }
	}
	public class AsyncOperation : YieldInstruction {
		internal bool mDone;
		internal float mProgress;
		public bool isDone { get { return mDone; } }
		public float progress { get { return mDone ? 1f : mProgress; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { mDone = true; completed?.Invoke(this); }
	}
}
