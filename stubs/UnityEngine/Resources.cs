// Stand-in for Unity's serialized assets: Resources.Load reads Resources/<path>.json (prefabs and ScriptableObjects,
// see shared/DESIGN.md), art loads as a blank placeholder (a folder of art for LoadAll: one {"type":"Sprite"} file each); Cloner does Instantiate's copy of serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// Serves assets from JSON text under Root and caches each parsed asset by path until
	/// ResetState clears it, so repeat loads of one path give the same object. A root with
	/// components or children becomes a GameObject tree, and its field values are set only after
	/// the whole tree exists, so a ref can name any node by its path from the top. Any other root
	/// becomes a ScriptableObject, or a placeholder when the named type is not one. Load answers
	/// art types without reading any file. Cloner rebuilds a hierarchy, maps each original object
	/// to its copy so copied fields point inside the clone, and only then activates it.
	/// </summary>
	public static class Resources {
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		/// Where the JSON assets are: Resources/ beside the program, or the CYDEVEX_RESOURCES setting.
		public static string Root = Environment.GetEnvironmentVariable("CYDEVEX_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void ResetState() { sCache.Clear(); }

		static readonly Type[] ART = { typeof(Sprite), typeof(Texture), typeof(Material), typeof(AudioClip), typeof(Shader), typeof(Mesh), typeof(Font), typeof(AnimationClip), typeof(RuntimeAnimatorController), typeof(TextAsset) };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type) {
			// Art types give a new placeholder on every call, named after the last part of the
			// path, even when no such asset exists; Unity returns null for a missing path and the
			// same object on repeat loads.
			if (ART.Any(a => a.IsAssignableFrom(type) && a != typeof(Object))) return Placeholder(path, type);
			string file = Path.Combine(Root, path + ".json");
			if (!File.Exists(file)) return null;
			if (!sCache.TryGetValue(path, out Object asset)) {
				asset = Json.LoadAsset(path, File.ReadAllText(file));
				sCache[path] = asset;
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		internal static Object Placeholder(string path, Type type) {
			if (type.IsAbstract || type == typeof(Object)) type = typeof(Sprite);
			var art = (Object)Activator.CreateInstance(type, true);
			art.name = Path.GetFileName(path);
			return art;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type) {
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir, "*.json").OrderBy(f => f)
				.Select(f => Load(path + "/" + Path.GetFileNameWithoutExtension(f), type)).Where(o => o != null).ToArray();
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// Loads synchronously, so the request is already complete when it is returned; in Unity
		/// the request finishes over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) {
			var request = new ResourceRequest { asset = Load(path, type) };
			request.Complete();
			return request;
		}
		/// <summary>
		/// Frees nothing and completes at once; Unity unloads assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
		/// <summary>
		/// Empty in this stub; Unity unloads the given asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

	internal static class Json {
		static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
		const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Type FindType(string name) {
			lock (sTypes) {
				if (sTypes.TryGetValue(name, out Type found)) return found;
				found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
					.Where(t => t.FullName == name || t.Name == name).OrderBy(t => t.FullName == name ? 0 : 1).FirstOrDefault();
				if (found == null) throw new InvalidOperationException("Resources: no type named " + name);
				return sTypes[name] = found;
			}
		}

		public static Object LoadAsset(string path, string text) {
			using JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			JsonElement root = doc.RootElement;
			if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _)) {
				var fills = new List<Action>();
				GameObject go = Build(root, null, fills);
				if (go.name == null) go.name = Path.GetFileName(path);
				foreach (Action fill in fills) fill();
				return go;
			}
			Type type = FindType(root.GetProperty("type").GetString());
			if (!typeof(ScriptableObject).IsAssignableFrom(type)) return Resources.Placeholder(path, type);
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = Path.GetFileName(path);
			if (root.TryGetProperty("fields", out JsonElement fields)) SetFields(so, fields, null);
			return so;
		}

		static GameObject Build(JsonElement e, Transform parent, List<Action> fills) {
			var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
			if (e.TryGetProperty("active", out JsonElement a)) go.mActiveSelf = a.GetBoolean();
			if (e.TryGetProperty("layer", out JsonElement l)) go.layer = l.GetInt32();
			if (e.TryGetProperty("tag", out JsonElement tg)) go.tag = tg.GetString();
			if (parent != null) { go.transform.mParent = parent; parent.mChildren.Add(go.transform); }
			if (e.TryGetProperty("position", out JsonElement p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), null);
			if (e.TryGetProperty("scale", out JsonElement s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), null);
			if (e.TryGetProperty("rotation", out JsonElement r)) go.transform.localEulerAngles = (Vector3)Convert(r, typeof(Vector3), null);
			if (e.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement c in comps.EnumerateArray()) {
					Type type = FindType(c.GetProperty("type").GetString());
					Component comp = go.AddComponent(type);
					if (c.TryGetProperty("enabled", out JsonElement en) && comp is Behaviour b) b.enabled = en.GetBoolean();
					if (c.TryGetProperty("fields", out JsonElement f)) { JsonElement fc = f.Clone(); fills.Add(() => SetFields(comp, fc, go.transform.root.gameObject)); }
				}
			if (e.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray()) Build(child, go.transform, fills);
			return go;
		}

		public static FieldInfo FindField(Type type, string name) {
			for (Type t = type; t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, FIELDS);
				if (f != null) return f;
			}
			return null;
		}

		static void SetFields(object target, JsonElement fields, GameObject root) {
			foreach (JsonProperty prop in fields.EnumerateObject()) {
				FieldInfo f = FindField(target.GetType(), prop.Name);
				if (f != null) { f.SetValue(target, Convert(prop.Value, f.FieldType, root)); continue; }
				PropertyInfo p = target.GetType().GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p == null || !p.CanWrite) throw new InvalidOperationException("Resources: " + target.GetType().Name + " has no field " + prop.Name);
				p.SetValue(target, Convert(prop.Value, p.PropertyType, root));
			}
		}

		static object Convert(JsonElement v, Type type, GameObject root) {
			if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (Nullable.GetUnderlyingType(type) is Type inner) return Convert(v, inner, root);
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out JsonElement rf)) {
				string path = rf.GetString();
				Transform t = string.IsNullOrEmpty(path) || path == "." ? root.transform : root.transform.Find(path);
				if (t == null) throw new InvalidOperationException("Resources: no child " + path + " in " + root.name);
				if (v.TryGetProperty("component", out JsonElement ct)) return t.gameObject.GetComponent(FindType(ct.GetString()));
				if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
				return t.gameObject.GetComponent(type);
			}
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("asset", out JsonElement asset)) return Resources.Load(asset.GetString(), type == typeof(object) ? typeof(Object) : type);
			if (type == typeof(string)) return v.GetString();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString().Replace("|", ",")) : Enum.ToObject(type, v.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), type);
			if (type.IsArray) {
				Type et = type.GetElementType();
				JsonElement[] items = v.EnumerateArray().ToArray();
				Array arr = Array.CreateInstance(et, items.Length);
				for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], et, root), i);
				return arr;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], root));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String) return Resources.Placeholder(v.GetString(), type);
			if (type == typeof(AnimationCurve)) {
				var keys = v.GetProperty("keys").EnumerateArray().Select(k => (Keyframe)Convert(k, typeof(Keyframe), root)).ToArray();
				return new AnimationCurve(keys);
			}
			object value = Activator.CreateInstance(type, true);
			SetFields(value, v, root);
			return value;
		}
	}

	internal static class Cloner {
		public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so) { var copy = so.ShallowCopy(); copy.name = so.name + "(Clone)"; return copy; }
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) { var copy = original.ShallowCopy(); copy.name = original.name; return copy; }
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			clone.mScene = SceneManagement.SceneManager.sActiveScene;
			foreach (var pair in map.ToArray()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			if (parent != null) clone.transform.SetParent(parent, false);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			if (!position.HasValue && parent == null) { clone.transform.localPosition = source.transform.position; clone.transform.localRotation = source.transform.rotation; }
			Activate(clone);
			return original is Component oc ? map[oc] : clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name, false) { layer = source.layer, tag = source.tag };
			go.mActiveSelf = source.mActiveSelf;
			GameObject.sLive.Remove(go);
			map[source] = go;
			Transform st = source.transform, gt = st is RectTransform ? go.EnsureRectTransform() : go.transform;
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			if (st is RectTransform sr) { var gr = (RectTransform)gt; gr.sizeDelta = sr.sizeDelta; gr.anchorMin = sr.anchorMin; gr.anchorMax = sr.anchorMax; gr.pivot = sr.pivot; }
			map[st] = gt;
			foreach (Component c in source.mComponents.Skip(1).Where(c => !c.mDestroyed)) {
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.mGameObject = go;
				go.mComponents.Add(nc);
				if (c is Behaviour b) ((Behaviour)nc).SetEnabledSilently(b.enabled);
				map[c] = nc;
			}
			foreach (Transform child in st.mChildren) {
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.mParent = gt;
				gt.mChildren.Add(cc.transform);
			}
			return go;
		}

		// The whole instantiated hierarchy comes alive, also a child that an Awake above moves out of it.
		static void Activate(GameObject go) {
			GameObject.sLive.Add(go);
			Transform[] children = go.transform.mChildren.ToArray();
			foreach (Component c in go.mComponents.ToArray()) if (!c.mDestroyed && !go.mDestroyed) EngineLoop.OnComponentAdded(c);
			foreach (Transform child in children) { child.gameObject.mScene = go.mScene; Activate(child.gameObject); }
		}

		static bool Serialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.Name.Contains("k__BackingField")) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f) || t.Assembly == typeof(Object).Assembly && !f.IsStatic && t != typeof(Object)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map) {
			switch (value) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string s: return s;
				case Array arr:
					var copy = (Array)arr.Clone();
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
					return copy;
				case IList list when value.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) nl.Add(CopyValue(item, map));
					return nl;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || type.Assembly == typeof(Object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false) || value is Delegate) return value;
			object clone = Activator.CreateInstance(type, true);
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
