// Stand-in for the Unity engine's player loop and its static services (Time, Input, Screen,
// Application, PlayerPrefs, Resources, Physics, JsonUtility, iPhoneKeyboard). The host drives it:
// it builds scenes through SceneBuilder, feeds Input, and calls Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>The player loop: Awake on add, Start before the first Update, Update, coroutines, then destruction and scene loads at the end of the frame.</summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>Builds a scene by name or build index into the (emptied) world; false if there is no such scene.</summary>
		public static Func<object, bool> SceneBuilder = level => false;
		/// <summary>Where the scripts' print goes.</summary>
		public static Action<string> Log = Console.WriteLine;
		/// <summary>Where exceptions thrown by the scripts go; the loop carries on, as in the engine.</summary>
		public static Action<Exception> Error = e => Console.Error.WriteLine(e);

		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; private set; }
		public static object LoadedLevel { get; private set; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<CoroutineRecord> coroutines = new List<CoroutineRecord>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static List<Component> pendingAwake;
		static object pendingLevel;
		internal static double scaledTime;

		sealed class CoroutineRecord
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public Coroutine handle;
			public int resumeFrame;
			public double resumeTime;
			public Coroutine waitFor;
		}

		/// <summary>Empties the world and resets time, input, and registered resources.</summary>
		public static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			pendingAwake = null;
			pendingLevel = null;
			LoadedLevel = null;
			scaledTime = 0;
			FrameCount = 0;
			QuitRequested = false;
			Time.timeScale = 1f;
			Time.deltaTime = FrameTime;
			Input.Reset();
			Resources.Clear();
			PlayerPrefs.Reload();
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		public static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed && o.inScene).ToList(); }

		internal static void Print(object message) { Log(message == null ? "Null" : message.ToString()); }

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				Type t = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				if (t != null) return t;
			}
			throw new ArgumentException("AddComponent: no component type " + name);
		}

		/// <summary>Runs build with Awake held back until the whole scene or prefab exists, as a scene load does.</summary>
		public static void Build(Action build)
		{
			bool outer = pendingAwake == null;
			if (outer) pendingAwake = new List<Component>();
			try { build(); }
			finally
			{
				if (outer)
				{
					List<Component> list = pendingAwake;
					pendingAwake = null;
					foreach (Component c in list) if (c.gameObject.inScene) Awaken(c);
				}
			}
		}

		/// <summary>Takes an object tree out of the world, so that it serves only as a prefab.</summary>
		internal static void Withdraw(GameObject go)
		{
			go.inScene = false;
			foreach (Transform child in go.transform.children) Withdraw(child.gameObject);
		}

		internal static void Awaken(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken) return;
			if (pendingAwake != null) { pendingAwake.Add(c); return; }
			mb.awoken = true;
			Send(mb, "Awake");
		}

		internal static void AwakenTree(GameObject go)
		{
			foreach (Component c in go.components.ToList()) Awaken(c);
			foreach (Transform child in go.transform.children.ToList()) AwakenTree(child.gameObject);
		}

		/// <summary>Calls a script's message by name; one that returns IEnumerator runs as a coroutine.</summary>
		static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMessage(mb.GetType(), message, args.Length);
			if (m == null) return;
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { Error(e.InnerException); }
		}

		static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

		static MethodInfo FindMessage(Type type, string message, int argc)
		{
			string key = type.FullName + ":" + message + ":" + argc;
			MethodInfo m;
			if (messageCache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == argc);
			messageCache[key] = m;
			return m;
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			return LiveObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			CoroutineRecord r = new CoroutineRecord { owner = owner, routine = routine, handle = new Coroutine() };
			coroutines.Add(r);
			Resume(r);
			return r.handle;
		}

		/// <summary>Runs one step of a coroutine and reads what it waits for.</summary>
		static void Resume(CoroutineRecord r)
		{
			bool more;
			try { more = r.routine.MoveNext(); }
			catch (Exception e) { Error(e); more = false; }
			if (!more)
			{
				r.handle.done = true;
				coroutines.Remove(r);
				return;
			}
			object current = r.routine.Current;
			r.waitFor = null;
			r.resumeTime = 0;
			r.resumeFrame = FrameCount + 1;
			if (current is WaitForSeconds) r.resumeTime = scaledTime + ((WaitForSeconds)current).seconds - 1e-6;
			else if (current is Coroutine) r.waitFor = (Coroutine)current;
			else if (current is IEnumerator) r.waitFor = StartCoroutine(r.owner, (IEnumerator)current);
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Step()
		{
			FrameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			scaledTime += Time.deltaTime;

			foreach (MonoBehaviour b in LiveBehaviours())
				if (b.enabled && b.awoken && !b.started && !b.destroyed)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in LiveBehaviours())
				if (b.enabled && b.started && !b.destroyed) Send(b, "Update");

			foreach (CoroutineRecord r in coroutines.ToList())
			{
				if (!coroutines.Contains(r)) continue;
				if (Object.IsNull(r.owner) || r.owner.gameObject.destroyed) { coroutines.Remove(r); continue; }
				if (FrameCount < r.resumeFrame || scaledTime < r.resumeTime) continue;
				if (r.waitFor != null && !r.waitFor.done) continue;
				Resume(r);
			}

			foreach (Animation a in LiveObjects().SelectMany(o => o.components.OfType<Animation>()).ToList())
				if (a.enabled) a.Advance(Time.deltaTime);

			FinishFrame();
			Input.EndFrame();
			PlayerPrefs.Flush();
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, scaledTime + delay - 1e-6));
		}

		static void FinishFrame()
		{
			foreach (KeyValuePair<Object, double> p in destroyQueue.ToList())
			{
				if (p.Value > scaledTime) continue;
				destroyQueue.Remove(p);
				DestroyNow(p.Key);
			}
			if (pendingLevel != null)
			{
				object level = pendingLevel;
				pendingLevel = null;
				LoadNow(level);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = obj as Component;
				obj.destroyed = true;
				if (c != null) c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.transform.SetParentLocal(null);
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static void RequestLoad(object level) { pendingLevel = level; }

		/// <summary>Replaces the world with a scene; objects kept by DontDestroyOnLoad stay.</summary>
		public static void LoadNow(object level)
		{
			foreach (GameObject go in objects.ToList())
				if (go.transform.parent == null && !go.persistent && go.inScene) DestroyNow(go);
			LoadedLevel = level;
			bool found = false;
			Build(() => found = SceneBuilder(level));
			if (!found) Error(new ArgumentException("Level '" + level + "' couldn't be loaded because it has not been added to the build settings."));
		}

		/// <summary>Sends OnApplicationPause to every script.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "OnApplicationPause", paused);
			PlayerPrefs.Flush();
		}

		/// <summary>Sends OnApplicationQuit to every script and writes the saved preferences.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in LiveBehaviours()) Send(b, "OnApplicationQuit");
			PlayerPrefs.Flush();
		}

		internal static void RequestQuit() { QuitRequested = true; }
	}

	public static class Time
	{
		public static float deltaTime = Engine.FrameTime;
		public static float timeScale = 1f;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	/// <summary>What the host feeds, frame by frame: the mouse, touches and keys.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		static readonly bool[] buttons = new bool[3];
		static readonly bool[] buttonsUp = new bool[3];
		static readonly HashSet<string> keysHeld = new HashSet<string>();
		static readonly HashSet<string> keysDown = new HashSet<string>();
		static readonly List<Touch> touches = new List<Touch>();

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
		public static bool GetKey(string name) { return keysHeld.Contains(name); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key.ToString().ToLowerInvariant()); }

		/// <summary>Presses or releases a mouse button; a release is seen by GetMouseButtonUp for one frame.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			if (buttons[button] && !down) buttonsUp[button] = true;
			buttons[button] = down;
		}

		/// <summary>Holds a key down for the next frame.</summary>
		public static void PressKey(string name) { keysHeld.Add(name); keysDown.Add(name); }

		public static void SetTouches(params Touch[] current) { touches.Clear(); touches.AddRange(current); }

		internal static void EndFrame()
		{
			buttonsUp[0] = buttonsUp[1] = buttonsUp[2] = false;
			keysDown.Clear();
			keysHeld.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			buttons[0] = buttons[1] = buttons[2] = false;
			touches.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum iPhoneKeyboardType { Default }

	/// <summary>The on-screen keyboard: Open shows it, and the host types the text and closes it.</summary>
	public class iPhoneKeyboard
	{
		public string text = "";
		public bool done;

		public static iPhoneKeyboard Current { get; private set; }

		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			Current = new iPhoneKeyboard { text = text ?? "" };
			return Current;
		}

		/// <summary>The host's typing: sets the open keyboard's text.</summary>
		public static void Type(string typed)
		{
			if (Current != null && !Current.done) Current.text = typed;
		}

		/// <summary>The host's return key: closes the open keyboard.</summary>
		public static void Close()
		{
			if (Current != null) Current.done = true;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void Quit() { Engine.RequestQuit(); }
	}

	/// <summary>Saved preferences, kept in one JSON file. PREFS_FILE names it (default unity.prefs in the working folder).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
		static bool dirty;

		public static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PREFS_FILE") ?? "unity.prefs"; }
		}

		/// <summary>Reads the file again, dropping unsaved changes.</summary>
		public static void Reload()
		{
			dirty = false;
			values = File.Exists(FilePath)
				? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
				: new Dictionary<string, JsonElement>();
		}

		static PlayerPrefs() { Reload(); }

		internal static void Flush()
		{
			if (!dirty) return;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
			dirty = false;
		}

		static void Set(string key, object value)
		{
			values[key] = JsonSerializer.SerializeToElement(value);
			dirty = true;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key)
		{
			JsonElement e;
			int i;
			return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out i) ? i : 0;
		}

		public static float GetFloat(string key)
		{
			JsonElement e;
			return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : 0f;
		}

		public static string GetString(string key)
		{
			JsonElement e;
			return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";
		}
	}

	/// <summary>Resources.Load returns the placeholder that the host registered for a path.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Registers a placeholder; a GameObject is taken out of the world to serve as a prefab.</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject) Engine.Withdraw((GameObject)asset);
			registered[path] = asset;
		}

		public static Object Load(string path)
		{
			Object o;
			return registered.TryGetValue(path, out o) ? o : null;
		}

		internal static void Clear() { registered.Clear(); }
	}

	public static class Physics
	{
		/// <summary>The nearest BoxCollider on a layer in the mask that the ray meets.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (GameObject go in Engine.LiveObjects())
			{
				if ((layerMask & (1 << go.layer)) == 0) continue;
				foreach (BoxCollider c in go.components.OfType<BoxCollider>())
				{
					float d = c.Intersect(ray, distance);
					if (d < 0f || d >= best) continue;
					best = d;
					hitInfo.collider = c;
					hitInfo.distance = d;
					hitInfo.point = ray.origin + ray.direction * d;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>Fills the object's public fields from the JSON's properties of the same names.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				Type type = objectToOverwrite.GetType();
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
					if (f != null) f.SetValue(objectToOverwrite, p.Value.Deserialize(f.FieldType, options));
				}
			}
		}
	}
}
