// Stand-in for Unity's built-in components and assets: physics (boxes only: queries test colliders' world boxes,
// a non-kinematic Rigidbody moves by its velocity; no gravity, forces or collision response, no messages sent),
// rendering, animation, particles, lights and cameras keep the state that code sets and reads; art is a placeholder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	// ---- assets (blank placeholders) ----
	public class Texture : Object { public int width { get; set; } = 1; public int height { get; set; } = 1; public FilterMode filterMode { get; set; } public TextureWrapMode wrapMode { get; set; } }
	public class Texture2D : Texture { public Texture2D() { } public Texture2D(int width, int height) { this.width = width; this.height = height; } }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public class Sprite : Object {
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Texture2D texture { get; set; } = new Texture2D();
		public Vector2 pivot { get; set; }
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
		public float pixelsPerUnit { get; set; } = 100f;
		/// <summary>
		/// bounds keeps its unit default instead of being derived from the rect and pixelsPerUnit
		/// as in Unity.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
	}
	/// <summary>
	/// Any name gives a new shader here, while Unity's Shader.Find returns null for a shader it
	/// cannot find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class Material : Object {
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Copies only the shader and the color, while Unity's copy constructor copies every
		/// property.
		/// </summary>
		public Material(Material source) { shader = source?.shader; color = source?.color ?? Color.white; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public void SetColor(string name, Color value) { mValues[name] = value; }
		public Color GetColor(string name) { return mValues.TryGetValue(name, out object v) ? (Color)v : Color.white; }
		public void SetFloat(string name, float value) { mValues[name] = value; }
		public float GetFloat(string name) { return mValues.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void SetTexture(string name, Texture value) { mValues[name] = value; }
		/// <summary>
		/// True only for names set through the setters here, while Unity asks the shader whether it
		/// has the property.
		/// </summary>
		public bool HasProperty(string name) { return mValues.ContainsKey(name); }
	}
	public class Mesh : Object { public Bounds bounds { get; set; } public Vector3[] vertices { get; set; } = new Vector3[0]; }
	public class Font : Object { }
	public class AudioClip : Object { public float length { get; set; } }
	public class TextAsset : Object { public string text { get; set; } = ""; }
	public class AnimationClip : Object { public float length { get; set; } = 1f; public bool legacy { get; set; } public WrapMode wrapMode { get; set; } }
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	// ---- rendering ----
	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Depends only on the enabled and active state, while Unity's isVisible tells whether any
		/// camera renders the object.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		/// <summary>
		/// Returns the shared material itself, while Unity's getter gives the renderer its own
		/// copy, so edits here also reach every other user of the shared material.
		/// </summary>
		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
		public Material sharedMaterial { get; set; }
		/// <summary>
		/// Holds one material only: the getter wraps it in a one-element array and the setter keeps
		/// just the first.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		/// <summary>
		/// A box the size of the object's world scale at its position, not the bounds of what it
		/// draws as in Unity.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public override Bounds bounds { get { Bounds b = sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale)); } }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }
	public class LineRenderer : Renderer {
		Vector3[] mPositions = new Vector3[0];
		public int positionCount { get { return mPositions.Length; } set { Array.Resize(ref mPositions, value); } }
		public int numPositions { get { return positionCount; } set { positionCount = value; } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { mPositions[index] = position; }
		public Vector3 GetPosition(int index) { return mPositions[index]; }
		public void SetPositions(Vector3[] positions) { mPositions = (Vector3[])positions.Clone(); }
		public int GetPositions(Vector3[] positions) { Array.Copy(mPositions, positions, Math.Min(positions.Length, mPositions.Length)); return mPositions.Length; }
		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
	public class TrailRenderer : Renderer {
		public float time { get; set; } = 5f;
		public bool emitting { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; }
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public int ClearCount { get; private set; }
		public void Clear() { ClearCount++; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour {
		static Camera sMain;
		/// The first enabled camera tagged MainCamera, as in Unity.
		public static Camera main {
			get { return sMain != null && sMain.isActiveAndEnabled ? sMain : (sMain = FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"))); }
			internal set { sMain = value; }
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// The setter is ignored, unlike in Unity, and the pixel sizes are the whole screen
		/// whatever the rect is.
		/// </summary>
		public float aspect { get { return pixelWidth / (float)pixelHeight; } set { } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		/// <summary>
		/// The conversions below always use an orthographic projection, even when orthographic is
		/// false, unlike Unity.
		/// </summary>
		Vector2 HalfSize { get { return new Vector2(orthographicSize * aspect, orthographicSize); } }
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 local = transform.InverseTransformPoint(p);
			Vector2 h = HalfSize;
			return new Vector3((local.x / h.x + 1f) * 0.5f, (local.y / h.y + 1f) * 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector2 h = HalfSize;
			return transform.TransformPoint(new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(s), transform.forward); }
	}
	public class RenderTexture : Texture { }

	public enum LightType { Spot, Directional, Point, Area }
	public class Light : Behaviour {
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightType type { get; set; } = LightType.Point;
	}

	// ---- animation ----
	public struct AnimatorStateInfo {
		internal string mName;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public bool loop { get; internal set; }
		public int shortNameHash { get { return Animator.StringToHash(mName ?? ""); } }
		/// <summary>
		/// Equals the short name hash here, while in Unity the full path hash includes the layer
		/// name.
		/// </summary>
		public int fullPathHash { get { return shortNameHash; } }
		public bool IsName(string name) { return mName == name || (mName != null && name.EndsWith("." + mName)); }
	}
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public class Animator : Behaviour {
		readonly Dictionary<string, object> mParameters = new Dictionary<string, object>();
		readonly HashSet<string> mTriggers = new HashSet<string>();
		string mState;
		float mStateTime;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public bool applyRootMotion { get; set; }
		public int layerCount { get { return 1; } }
		/// The triggers set since the host last read them (the host plays the controller's part).
		public IReadOnlyCollection<string> Triggers { get { return mTriggers; } }
		public string CurrentState { get { return mState; } }
		/// <summary>
		/// This is not Unity's hash function, so its numbers differ from Unity's and match only
		/// hashes made by this method.
		/// </summary>
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }

		public void SetTrigger(string name) { mTriggers.Add(name); }
		/// <summary>
		/// The id is stored as its decimal text, so SetTrigger(StringToHash(x)) and SetTrigger(x)
		/// set different triggers here, while in Unity they set the same one.
		/// </summary>
		public void SetTrigger(int id) { SetTrigger(id.ToString()); }
		public void ResetTrigger(string name) { mTriggers.Remove(name); }
		public void ResetTrigger(int id) { ResetTrigger(id.ToString()); }
		public bool IsTriggerSet(string name) { return mTriggers.Contains(name); }
		public void SetBool(string name, bool value) { mParameters[name] = value; }
		public bool GetBool(string name) { return mParameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetInteger(string name, int value) { mParameters[name] = value; }
		public int GetInteger(string name) { return mParameters.TryGetValue(name, out object v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { mParameters[name] = value; }
		/// <summary>
		/// Sets the value at once, while Unity moves toward it over dampTime.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { mParameters[name] = value; }
		public float GetFloat(string name) { return mParameters.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Stop() { mState = null; }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { mState = stateName; mStateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime; }
		/// <summary>
		/// The hash becomes the state name as decimal text, so IsName with the real name fails
		/// afterwards, unlike in Unity.
		/// </summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { Play(stateNameHash.ToString(), layer, normalizedTime); }
		/// <summary>
		/// Nothing is blended: the state switches at once, and IsInTransition is always false.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void Rebind() { mParameters.Clear(); mTriggers.Clear(); mState = null; }
		public void Update(float deltaTime) { mStateTime += deltaTime * speed; }
		public bool IsInTransition(int layer) { return false; }
		/// <summary>
		/// length is always 1 and normalizedTime is the raw total of Update's scaled deltas, so it
		/// matches Unity only for a one-second state; for example, two Update(0.5f) calls at speed
		/// 2 give 2.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { mName = mState, normalizedTime = mStateTime, length = 1f, speed = speed }; }
	}

	public sealed class AnimationState {
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 1f; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
	}
	public class Animation : Behaviour, System.Collections.IEnumerable {
		readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();
		string mPlaying;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		/// <summary>
		/// Stays true until Stop, since nothing here ends a clip, while in Unity a non-looping clip
		/// stops at its end.
		/// </summary>
		public bool isPlaying { get { return mPlaying != null; } }
		/// <summary>
		/// An unknown name creates a state here, while Unity's indexer returns null.
		/// </summary>
		public AnimationState this[string name] { get { if (!mStates.TryGetValue(name, out AnimationState s)) mStates[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } }; return s; } }
		public void AddClip(AnimationClip clip, string newName) { mStates[newName] = new AnimationState { name = newName, clip = clip }; }
		public bool Play() { return Play(clip != null ? clip.name : mStates.Keys.FirstOrDefault() ?? ""); }
		public bool Play(string animation) { mPlaying = animation; this[animation].time = 0f; return true; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public bool IsPlaying(string name) { return mPlaying == name; }
		public void Stop() { mPlaying = null; }
		public void Stop(string name) { if (mPlaying == name) mPlaying = null; }
		/// <summary>
		/// Empty here, while Unity applies the current animation state to the object.
		/// </summary>
		public void Sample() { }
		public int GetClipCount() { return mStates.Count; }
		public AnimationClip GetClip(string name) { return mStates.TryGetValue(name, out AnimationState s) ? s.clip : null; }
		public System.Collections.IEnumerator GetEnumerator() { return mStates.Values.GetEnumerator(); }
	}
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	// ---- particles ----
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
	public enum ParticleSystemSimulationSpace { Local, World, Custom }
	public struct ParticleSystemMinMaxCurve {
		public float constant { get; set; }
		public float constantMin { get; set; }
		public float constantMax { get; set; }
		public ParticleSystemMinMaxCurve(float constant) : this() { this.constant = constant; constantMax = constant; }
		public static implicit operator ParticleSystemMinMaxCurve(float constant) { return new ParticleSystemMinMaxCurve(constant); }
	}
	public struct ParticleSystemMinMaxGradient {
		public Color color { get; set; }
		public ParticleSystemMinMaxGradient(Color color) : this() { this.color = color; }
		public static implicit operator ParticleSystemMinMaxGradient(Color color) { return new ParticleSystemMinMaxGradient(color); }
	}
	public class ParticleSystem : Component {
		public sealed class Settings {
			public float duration { get; set; } = 5f;
			public bool loop { get; set; } = true;
			public bool playOnAwake { get; set; } = true;
			public ParticleSystemMinMaxCurve startLifetime { get; set; } = 5f;
			public ParticleSystemMinMaxCurve startSpeed { get; set; } = 5f;
			public ParticleSystemMinMaxCurve startSize { get; set; } = 1f;
			public ParticleSystemMinMaxCurve startRotation { get; set; }
			public ParticleSystemMinMaxGradient startColor { get; set; } = Color.white;
			public float simulationSpeed { get; set; } = 1f;
			public bool useUnscaledTime { get; set; }
			public int maxParticles { get; set; } = 1000;
			public ParticleSystemSimulationSpace simulationSpace { get; set; }
		}
		public struct MainModule {
			internal Settings s;
			public float duration { get { return s.duration; } set { s.duration = value; } }
			public bool loop { get { return s.loop; } set { s.loop = value; } }
			public bool playOnAwake { get { return s.playOnAwake; } set { s.playOnAwake = value; } }
			public ParticleSystemMinMaxCurve startLifetime { get { return s.startLifetime; } set { s.startLifetime = value; } }
			public ParticleSystemMinMaxCurve startSpeed { get { return s.startSpeed; } set { s.startSpeed = value; } }
			public ParticleSystemMinMaxCurve startSize { get { return s.startSize; } set { s.startSize = value; } }
			public ParticleSystemMinMaxCurve startRotation { get { return s.startRotation; } set { s.startRotation = value; } }
			public ParticleSystemMinMaxGradient startColor { get { return s.startColor; } set { s.startColor = value; } }
			public float simulationSpeed { get { return s.simulationSpeed; } set { s.simulationSpeed = value; } }
			public bool useUnscaledTime { get { return s.useUnscaledTime; } set { s.useUnscaledTime = value; } }
			public int maxParticles { get { return s.maxParticles; } set { s.maxParticles = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return s.simulationSpace; } set { s.simulationSpace = value; } }
		}
		public struct EmissionModule {
			internal ParticleSystem p;
			public bool enabled { get { return p.mEmissionEnabled; } set { p.mEmissionEnabled = value; } }
			public ParticleSystemMinMaxCurve rateOverTime { get { return p.mRate; } set { p.mRate = value; } }
		}
		readonly Settings mSettings = new Settings();
		internal bool mEmissionEnabled = true;
		internal ParticleSystemMinMaxCurve mRate = 10f;
		bool mPlaying, mPaused;
		float mTime;
		public MainModule main { get { return new MainModule { s = mSettings }; } }
		public EmissionModule emission { get { return new EmissionModule { p = this }; } }
		public bool isPlaying { get { return mPlaying && !mPaused; } }
		public bool isPaused { get { return mPaused; } }
		public bool isStopped { get { return !mPlaying; } }
		public bool isEmitting { get { return mPlaying; } }
		public int particleCount { get; private set; }
		public float time { get { return mTime; } set { mTime = value; } }
		public float duration { get { return mSettings.duration; } }
		public bool loop { get { return mSettings.loop; } set { mSettings.loop = value; } }
		public float startLifetime { get { return mSettings.startLifetime.constant; } set { mSettings.startLifetime = value; } }
		public float startSize { get { return mSettings.startSize.constant; } set { mSettings.startSize = value; } }
		public float startSpeed { get { return mSettings.startSpeed.constant; } set { mSettings.startSpeed = value; } }
		public Color startColor { get { return mSettings.startColor.color; } set { mSettings.startColor = value; } }
		public float playbackSpeed { get { return mSettings.simulationSpeed; } set { mSettings.simulationSpeed = value; } }
		public bool playOnAwake { get { return mSettings.playOnAwake; } set { mSettings.playOnAwake = value; } }
		IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { if (!p.mPlaying) p.mTime = 0f; p.mPlaying = true; p.mPaused = false; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior behavior) { foreach (ParticleSystem p in Tree(withChildren)) { p.mPlaying = false; p.mPaused = false; if (behavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.particleCount = 0; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.mPaused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.particleCount = 0; }
		/// <summary>
		/// Only adds to the count: particles never expire after their lifetime and maxParticles is
		/// not enforced, unlike in Unity.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart) { foreach (ParticleSystem p in Tree(withChildren)) { p.mTime = restart ? t : p.mTime + t; p.mPaused = true; p.mPlaying = true; } }
		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// Judged by time alone, so a stopped system counts as dead at once here, while Unity
		/// counts it alive until its particles die.
		/// </summary>
		public bool IsAlive(bool withChildren) { return Tree(withChildren).Any(p => p.mPlaying && (p.mSettings.loop || p.mTime < p.mSettings.duration + p.mSettings.startLifetime.constant)); }
		void Awake() { if (mSettings.playOnAwake) Play(false); }
		void Update() {
			if (!isPlaying) return;
			mTime += (mSettings.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * mSettings.simulationSpeed;
			if (!mSettings.loop && mTime >= mSettings.duration + mSettings.startLifetime.constant) mPlaying = false;
		}
	}
	public class ParticleSystemRenderer : Renderer { }

	// ---- physics ----
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public struct LayerMask {
		int mMask;
		public int value { get { return mMask; } set { mMask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.mMask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { mMask = intVal }; }
		// The layer names of the project's settings (Unity's TagManager), by number: Resources/TagManager.json.
		static readonly string[] sNames = System.Text.Json.JsonSerializer.Deserialize<string[]>(System.IO.File.ReadAllText(System.IO.Path.Combine(Resources.Root, "TagManager.json")));
		public static int NameToLayer(string layerName) { return Array.IndexOf(sNames, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < sNames.Length ? sNames[layer] : ""; }
		public static int GetMask(params string[] layerNames) { return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l); }
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Physics.RaycastCollider(this, ray, maxDistance, out hitInfo); }
	}
	public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } public float staticFriction { get; set; } }
	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				// Rotation is ignored: the size is scaled but not rotated, while Unity's bounds
				// enclose the rotated box.
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}
	public class SphereCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// Scales the radius by x alone, while Unity scales it by the largest absolute scale
		/// component.
		/// </summary>
		public override Bounds bounds { get { float r = radius * Mathf.Abs(transform.lossyScale.x) * 2f; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); } }
	}
	public class CapsuleCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>
		/// Always upright along y, while Unity's capsule can lie along any local axis.
		/// </summary>
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2f * s.x, height * s.y, radius * 2f * s.z)); } }
	}
	public class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		public override Bounds bounds { get { Bounds b = sharedMesh != null ? sharedMesh.bounds : new Bounds(); return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale)); } }
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity { get; set; }
		public bool isKinematic { get; set; }
	}
	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool detectCollisions { get; set; } = true;
		public bool freezeRotation { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
		/// <summary>
		/// Sleep and WakeUp do nothing and IsSleeping is always false, unlike in Unity.
		/// </summary>
		public void Sleep() { }
		public void WakeUp() { }
		public bool IsSleeping() { return false; }
		internal void Step(float dt) {
			// mass, drag and useGravity have no effect here.
			if (isKinematic || velocity == Vector3.zero) return;
			Vector3 v = velocity;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			transform.position += v * dt;
		}
	}

	public struct RaycastHit {
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}
	public struct ContactPoint {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
		public float separation { get; set; }
	}
	/// What OnCollisionEnter receives; the host builds it when it delivers a collision.
	public class Collision {
		public Collision() { }
		public Collision(Collider collider, params ContactPoint[] contacts) { this.collider = collider; this.contacts = contacts; }
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		/// As Unity: the rigidbody's object when the collider has one, else the collider's.
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
		public int contactCount { get { return contacts.Length; } }
		public ContactPoint GetContact(int index) { return contacts[index]; }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> sIgnored = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(int, int)> sIgnoredLayers = new HashSet<(int, int)>();
		internal static void ResetState() { sIgnored.Clear(); sIgnoredLayers.Clear(); }

		internal static void Simulate(float dt) {
			foreach (GameObject go in GameObject.sLive.ToArray())
				if (go.activeInHierarchy) foreach (Rigidbody rb in go.GetComponents<Rigidbody>()) rb.Step(dt);
		}

		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) {
			if (ignore) { sIgnored.Add((a, b)); sIgnored.Add((b, a)); } else { sIgnored.Remove((a, b)); sIgnored.Remove((b, a)); }
		}
		public static bool GetIgnoreCollision(Collider a, Collider b) { return sIgnored.Contains((a, b)); }
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true) {
			if (ignore) { sIgnoredLayers.Add((a, b)); sIgnoredLayers.Add((b, a)); } else { sIgnoredLayers.Remove((a, b)); sIgnoredLayers.Remove((b, a)); }
		}
		public static bool GetIgnoreLayerCollision(int a, int b) { return sIgnoredLayers.Contains((a, b)); }

		static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction triggers) {
			foreach (GameObject go in GameObject.sLive.ToArray()) {
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>())
					if (c.enabled && (!c.isTrigger || triggers != QueryTriggerInteraction.Ignore)) yield return c;
			}
		}

		internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit) {
			hit = default(RaycastHit);
			Bounds b = c.bounds;
			// As in Unity, a ray that starts inside a collider does not hit it.
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float distance) || distance > maxDistance) return false;
			Vector3 point = ray.GetPoint(distance);
			hit = new RaycastHit { collider = c, distance = distance, point = point, normal = Normal(b, point) };
			return true;
		}
		static Vector3 Normal(Bounds b, Vector3 p) {
			Vector3 d = p - b.center, e = b.extents;
			float x = e.x == 0 ? 0 : Mathf.Abs(d.x / e.x), y = e.y == 0 ? 0 : Mathf.Abs(d.y / e.y), z = e.z == 0 ? 0 : Mathf.Abs(d.z / e.z);
			if (x >= y && x >= z) return new Vector3(Mathf.Sign(d.x), 0, 0);
			return y >= z ? new Vector3(0, Mathf.Sign(d.y), 0) : new Vector3(0, 0, Mathf.Sign(d.z));
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask, q)) if (RaycastCollider(c, ray, maxDistance, out RaycastHit h)) hits.Add(h);
			// Sorted nearest first, an order that Unity's RaycastAll does not promise.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, q);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return RaycastAll(ray, maxDistance, layerMask, q).Length > 0; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), maxDistance, layerMask, q); }
		/// <summary>
		/// orientation is ignored and the box is always axis-aligned, unlike in Unity.
		/// </summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
			var box = new Bounds(center, halfExtents * 2f);
			return Colliders(layerMask, q).Where(c => c.bounds.Intersects(box)).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
			return Colliders(layerMask, q).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return OverlapBox(center, halfExtents, orientation, layerMask, q).Length > 0; }
	}
}
