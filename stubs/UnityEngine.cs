// Stand-in for the Unity engine: a plain replacement that lets the game's scripts run here.
// It holds only what the game calls and behaves as ../shared/DESIGN.md describes: the lifecycle
// by reflection, a simulated frame loop (EngineLoop), deferred Destroy, Instantiate, coroutines,
// scene loading through the host's hook, and device facts as settable statics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get => _name; set => _name = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
		public override int GetHashCode() => base.GetHashCode();

		// Destroy takes effect at the end of the frame.
		public static void Destroy(Object obj) { if (!ReferenceEquals(obj, null)) EngineLoop.doomed.Add(obj); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);

		// Clones the whole tree; references into the original tree are pointed at the clone's counterparts.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			// Only a GameObject or a Component can be cloned here; Unity's Instantiate also copies
			// other Object types, which this stub rejects with the null-object exception.
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var comps = new List<Component>();
			GameObject root = Clone(src, parent, map, comps);
			foreach (Component c in comps) Copy(c, (Component)map[c], map);
			Vector3 offset = position - src.transform.position;
			foreach (Object o in map.Values) if (o is GameObject g) g.transform.position += offset;
			root.name = src.name + "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			root.SyncTree();
			return (T)map[original];
		}

		static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> comps)
		{
			var g = new GameObject(src.name) { _active = src._active };
			Transform t = g.transform, s = src.transform;
			map[src] = g;
			map[s] = t;
			t.position = s.position;
			t.rotation = s.rotation;
			t.localScale = s.localScale;
			if (!ReferenceEquals(parent, null)) { t._parent = parent; parent.children.Add(t); }
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
				comps.Add(c);
			}
			foreach (Transform child in s.children.ToArray()) Clone(child.gameObject, t, map, comps);
			return g;
		}

		static void Copy(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Every instance field is copied, private and non-serialized ones too, and fields of
			// other reference types such as dictionaries are shared with the original; Unity's
			// clone copies only serialized fields and leaves the rest at their initial values.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
		}

		// Lists and arrays get their own copy, as the serializer would make; their elements are remapped too.
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) copy.Add(Remap(e, map));
				return copy;
			}
			return v;
		}
	}

	public class GameObject : Object
	{
		internal bool _active = true;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (ReferenceEquals(transform._parent, null) || transform._parent.gameObject.activeInHierarchy);

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			EngineLoop.objects.Add(this);
		}

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			SyncTree();
		}

		internal void SyncTree()
		{
			for (int i = 0; i < components.Count; i++) components[i].Sync();
			for (int i = 0; i < transform.children.Count; i++) transform.children[i].gameObject.SyncTree();
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			// Like Unity's serializer: null public List<T> fields get empty lists.
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			c.Sync();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}

		// Calls the no-argument method, public or private, on each component that has it.
		public void SendMessage(string methodName)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (EngineLoop.Method(c.GetType(), methodName) != null) { received = true; EngineLoop.Call(c, methodName); }
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// "/A/B/C" is a path from a root, "B/C" or "C" a path ending anywhere; active objects only.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in EngineLoop.objects)
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				for (; i >= 0 && !ReferenceEquals(t, null) && t.name == parts[i]; i--) t = t._parent;
				if (i < 0 && (!rooted || ReferenceEquals(t, null))) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal bool awoken, live, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		// Runs Awake the first time the object is active in the hierarchy, then OnEnable/OnDisable as that changes.
		internal void Sync()
		{
			if (EngineLoop.building || destroyed) return;
			if (!awoken && gameObject.activeInHierarchy) { awoken = true; EngineLoop.Call(this, "Awake"); }
			bool on = awoken && !destroyed && gameObject.activeInHierarchy && (!(this is Behaviour b) || b._enabled);
			if (on != live) { live = on; EngineLoop.Call(this, on ? "OnEnable" : "OnDisable"); }
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled { get => _enabled; set { if (_enabled != value) { _enabled = value; Sync(); } } }
		public bool isActiveAndEnabled => _enabled && !destroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs to the first yield at once; the rest runs in the frames' coroutine pass.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			// Only a destroyed owner is refused; Unity also refuses, with an error, to start a
			// coroutine on an inactive GameObject.
			if (this == null) { co.done = true; return co; }
			co.stack.Push(routine);
			co.Step();
			if (!co.done) EngineLoop.coroutines.Add(co);
			return co;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform() { }

		/// <summary>
		/// Positions and rotations are stored per transform with no parent relation, so moving or
		/// rotating a parent leaves its children where they are, unlike Unity.
		/// </summary>
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
		public Vector3 forward => rotation * Vector3.forward;
		public Transform parent { get => _parent; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);
		/// <summary>
		/// worldPositionStays is ignored: with stored world values the object never moves on
		/// reparenting, whereas Unity with false keeps the local values and so moves it.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, _parent)) return;
			_parent?.children.Remove(this);
			_parent = parent;
			parent?.children.Add(this);
			gameObject.SyncTree();
		}

		// A child by name, inactive too ("a/b" goes down a level a part).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				if ((t = t.children.Find(c => c.name == part)) == null) return null;
			return t;
		}

		public void LookAt(Vector3 target)
		{
			Vector3 d = target - position;
			double flat = Math.Sqrt(d.x * d.x + d.z * d.z);
			if (d.magnitude < 1e-6f) return;
			rotation = Quaternion.Euler((float)(Math.Atan2(-d.y, flat) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0f);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		// Degrees; as in Unity, z is applied first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
		static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			double h = degrees * Math.PI / 360;
			float s = (float)Math.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		public Vector3 eulerAngles => new Vector3(
			Deg(Math.Asin(Math.Clamp(2.0 * (w * x - y * z), -1.0, 1.0))),
			Deg(Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y))),
			Deg(Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z))));
		static float Deg(double radians) { float d = (float)(radians * 180 / Math.PI); return d < 0f ? d + 360f : d; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black => new Color(0f, 0f, 0f);
		public static Color blue => new Color(0f, 0f, 1f);
		public static Color white => new Color(1f, 1f, 1f);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Time
	{
		public static float time => (float)EngineLoop.now;
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
		/// <summary>
		/// Errors go to the same output as Log with no error marker, unlike Unity's console, which
		/// tags them.
		/// </summary>
		public static void LogError(object message) => Console.Out.WriteLine(message ?? "Null");
	}

	// In memory for the process.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void Save() { }
		public static void DeleteAll() => prefs.Clear();
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
	}

	// POSTs the form url-encoded and blocks until the answer, so it is done once made.
	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		public string text { get; } = "";
		public string error { get; }
		public bool isDone => true;

		public WWW(string url, WWWForm form)
		{
			try
			{
				using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) };
				using HttpResponseMessage response = http.Send(request);
				using (var reader = new StreamReader(response.Content.ReadAsStream())) text = reader.ReadToEnd();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Coroutine waitFor;
		internal double wakeAt;
		internal int stepFrame;
		internal Coroutine() { }

		// Runs until the next yield that waits; a yielded IEnumerator runs nested, a Coroutine is awaited.
		internal void Step()
		{
			stepFrame = EngineLoop.frame;
			while (!done)
			{
				if ((waitFor != null && !waitFor.done) || EngineLoop.now + 1e-6 < wakeAt) return;
				waitFor = null;
				if (stack.Count == 0) { done = true; return; }
				IEnumerator e = stack.Peek();
				try { if (!e.MoveNext()) { stack.Pop(); continue; } }
				catch (Exception x) { Debug.LogError(x); done = true; return; }
				switch (e.Current)
				{
					case WaitForSeconds w: wakeAt = EngineLoop.now + w.seconds; return;
					case Coroutine c: waitFor = c; break;
					case IEnumerator n: stack.Push(n); break;
					default: return; // null, a WWW: the next coroutine pass
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; }
		public static string deviceModel { get; set; }
		public static string operatingSystem { get; set; }
		static SystemInfo() => Defaults();
		internal static void Defaults()
		{
			deviceUniqueIdentifier = Environment.MachineName;
			deviceModel = "Stand-in device";
			operatingSystem = RuntimeInformation.OSDescription;
		}
	}

	public enum UserAuthorization { WebCam = 1, Microphone = 2 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, Korean }

	public static class Application
	{
		public static bool cameraPermission { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		static Application() => Defaults();
		internal static void Defaults()
		{
			cameraPermission = true;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			systemLanguage = SystemLanguage.English;
		}

		/// <summary>
		/// Only logs the URL; nothing is opened.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		/// <summary>
		/// The microphone is always reported as authorised.
		/// </summary>
		public static bool HasUserAuthorization(UserAuthorization mode) => mode != UserAuthorization.WebCam || cameraPermission;
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude, longitude;
	}

	public class LocationService
	{
		public bool isEnabledByUser { get; set; } = true;
		public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
		public LocationInfo lastData { get; set; } = new LocationInfo { latitude = 37.5665f, longitude = 126.9780f };
		/// <summary>
		/// The status goes straight to Running, or Failed when disabled by the user, without
		/// Unity's Initializing phase, and lastData never changes unless set.
		/// </summary>
		public void Start(float desiredAccuracyInMeters = 10f, float updateDistanceInMeters = 10f) => status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
		public void Stop() => status = LocationServiceStatus.Stopped;
	}

	public static class Input
	{
		public static LocationService location { get; internal set; } = new LocationService();
	}

	public class LocalUser
	{
		public bool authenticated { get; internal set; }
		/// <summary>
		/// Derived from the device identifier here; Unity takes the id from the platform's social
		/// service.
		/// </summary>
		public string id => "G" + SystemInfo.deviceUniqueIdentifier;
		/// <summary>
		/// Always succeeds at once, unlike Unity, where authentication can fail and calls back
		/// later.
		/// </summary>
		public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
	}

	public static class Social
	{
		public static LocalUser localUser { get; internal set; } = new LocalUser();
	}

	// A pinhole camera: 60 degrees vertical field of view over the Screen's aspect.
	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes the first enabled camera on an active object in creation order, with no check of
		/// the MainCamera tag that Unity's Camera.main requires.
		/// </summary>
		public static Camera main => EngineLoop.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)Math.Tan(Math.PI / 6), aspect = (float)Screen.width / Screen.height;
			return new Vector3(0.5f + 0.5f * p.x / (p.z * tan * aspect), 0.5f + 0.5f * p.y / (p.z * tan), p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size, not settable, where Unity reports the real screen.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { alignment = other.alignment; fontSize = other.fontSize; normal.textColor = other.normal.textColor; }
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle { normal = { textColor = Color.white } };
	}

	public static class GUI
	{
		public static GUISkin skin { get; internal set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		// The texts drawn by GUI.Label in the last frame's OnGUI pass, for the host.
		public static List<string> labels { get; } = new List<string>();
		/// <summary>
		/// Nothing is drawn; position and style are ignored.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
	}

	public class Texture2D : Object
	{
		public Texture2D() { }
		/// <summary>
		/// The size is ignored.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Plays no sound, and isPlaying stays true until Stop, whereas in Unity it turns false
		/// when a non-looping clip ends.
		/// </summary>
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}

	// The host's calls: frames, simulated time and a clean slate for tests.
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		internal static double now;
		internal static int frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// One frame: pending Starts, Update, coroutines, LateUpdate, OnGUI, then destroys and a scene load.
		public static void Tick(float dt)
		{
			frame++;
			now += dt;
			Time.deltaTime = dt;
			foreach (MonoBehaviour b in Live()) if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
			Pass("Update");
			// A coroutine whose owner's GameObject is inactive is paused and resumes once it is
			// active again; in Unity deactivating the GameObject stops its coroutines for good.
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner == null) c.done = true;
				else if (!c.done && c.stepFrame != frame && c.owner.gameObject.activeInHierarchy) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			Pass("LateUpdate");
			GUI.labels.Clear();
			Pass("OnGUI");
			while (doomed.Count > 0)
			{
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list) Kill(o);
			}
			if (SceneManager.pending != null) LoadNow();
		}

		// Frames of 0.1 s.
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / 0.1 - 1e-4); i > 0; i--) Tick(0.1f);
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) Kill(g);
			objects.Clear();
			doomed.Clear();
			coroutines.Clear();
			SceneManager.pending = null;
			building = false;
			now = 0;
			frame = 0;
			Time.deltaTime = 0f;
			PlayerPrefs.DeleteAll();
			GUI.labels.Clear();
			GUI.color = Color.white;
			GUI.skin = new GUISkin();
			SystemInfo.Defaults();
			Application.Defaults();
			Input.location = new LocationService();
			Social.localUser = new LocalUser();
		}

		// The root objects that exist, in creation order.
		public static List<GameObject> Roots() => objects.Where(g => ReferenceEquals(g.transform._parent, null)).ToList();

		static void LoadNow()
		{
			string name = SceneManager.pending;
			SceneManager.pending = null;
			foreach (GameObject g in objects.ToArray()) Kill(g);
			doomed.Clear();
			building = true;
			try { SceneManager.sceneBuilder?.Invoke(name); }
			finally { building = false; }
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components.ToArray()) c.Sync();
		}

		static List<MonoBehaviour> Live() => objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.live).ToList();

		static void Pass(string method)
		{
			foreach (MonoBehaviour b in Live())
			{
				if (!b.live || !b.started) continue;
				if (method == "OnGUI") GUI.color = Color.white;
				Call(b, method);
			}
		}

		static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				for (int i = g.transform.children.Count - 1; i >= 0; i--) Kill(g.transform.children[i].gameObject);
				foreach (Component c in g.components.ToArray()) Kill(c);
				g.transform._parent?.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				// OnDisable is called but never OnDestroy, which Unity calls on a destroyed
				// MonoBehaviour that had been awoken.
				if (c.live) { c.live = false; Call(c, "OnDisable"); }
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		// A lifecycle or message method, public or private, declared in the class or its bases.
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && typeof(MonoBehaviour).IsAssignableFrom(t) && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(type, name)] = m;
		}

		// As in Unity, an exception is logged and the frame goes on.
		internal static void Call(Component c, string name)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return;
			try
			{
				// Any called method returning IEnumerator is started as a coroutine, Awake and
				// Update included, which Unity does not run as coroutines.
				if (m.Invoke(c, null) is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogError(c.GetType().Name + "." + name + ": " + e.InnerException); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public bool resizeTextForBestFit { get; set; }
	}

	/// <summary>
	/// No onClick event here, and interactable blocks nothing.
	/// </summary>
	public class Button : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite { get; set; }
	}

	public class InputField : MonoBehaviour
	{
		public string text { get; set; } = "";
	}

	public class Toggle : MonoBehaviour
	{
		/// <summary>
		/// No onValueChanged event is raised when isOn changes.
		/// </summary>
		public bool isOn { get; set; }
	}

	public class Slider : MonoBehaviour
	{
		/// <summary>
		/// No minValue or maxValue, so the value is not clamped as Unity's Slider clamps it.
		/// </summary>
		public float value { get; set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The host's hook that builds a scene by name.
		public static Action<string> sceneBuilder;
		internal static string pending;

		// Takes effect at the end of the frame: the current objects are destroyed, then the hook builds the scene.
		public static void LoadScene(string sceneName) => pending = sceneName;
	}
}
