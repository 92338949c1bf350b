// Stand-in for the Unity engine, the host of the game's scripts: only the members that the scripts
// call, and the frame loop (Host) that the start drives. It draws and plays nothing: GUI calls are
// recorded as text lines, and what a person would see or hear is printed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Each component is copied field by field, and the rotation is not used. In Unity the
		/// clone gets the rotation and its behaviours start afresh; here a copied behaviour that
		/// had already started keeps that flag and gets no Start.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.components.Clear();
			foreach (Component c in ((GameObject)original).components) copy.Add(c.Copy());
			copy.transform.position = position;
			Host.objects.Add(copy);
			return copy;
		}

		public static void Destroy(Object obj, float t) { Host.doomed.Add((obj, Time.time + t)); }
	}

	public class GameObject : Object
	{
		public bool active = true;
		public List<Component> components = new List<Component>();

		public GameObject(string name) { this.name = name; AddComponent(typeof(Transform)); }

		public Component AddComponent(System.Type type)
		{
			Component c = (Component)System.Activator.CreateInstance(type);
			Add(c);
			return c;
		}

		internal void Add(Component c) { c.gameObject = this; components.Add(c); }
		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public Transform transform { get { return GetComponent<Transform>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		/// <summary>
		/// Sets only this object's flag, unlike Unity, which also sets each child.
		/// </summary>
		public void SetActiveRecursively(bool state) { active = state; }
		public static GameObject Find(string name) { return Host.objects.Find(o => o.active && o.name == name); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		internal Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Host.Routine r = new Host.Routine { owner = this, steps = routine };
			if (Host.Step(r)) Host.routines.Add(r);
		}

		public void StartCoroutine(string methodName) { StartCoroutine((IEnumerator)Host.Method(this, methodName).Invoke(this, null)); }
		public static void print(object message) { Host.Log(message); }
	}

	public class Transform : Component { public Vector3 position; }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		// A force on a body of mass 1 for one physics step of 0.02 s.
		public void AddForce(Vector3 force) { velocity = velocity + force * 0.02f; }
	}

	public class Collider : Component { }
	public class Collision { public GameObject gameObject; }
	public class AudioClip : Object { }
	public static class AudioListener { public static bool pause; }

	public class AudioSource : Component
	{
		public AudioClip clip;
		float end = -1;
		// Every clip lasts a second.
		public bool isPlaying { get { return Time.time < end; } }

		public void Play()
		{
			end = Time.time + 1;
			Host.Log("sound " + (clip ? clip.name : gameObject.name) + (AudioListener.pause ? " (listener paused)" : ""));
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
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static float Distance(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
			return (float)System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		/// <summary>
		/// Prints x,y,z with up to two decimals and no brackets, where Unity prints (x, y, z) with
		/// one decimal.
		/// </summary>
		public override string ToString() { return $"{x:0.##},{y:0.##},{z:0.##}"; }
	}

	/// <summary>
	/// All four parts are zero here, while Unity's identity has w set to 1.
	/// </summary>
	public struct Quaternion { public static Quaternion identity { get { return new Quaternion(); } } }

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public enum TextAnchor { MiddleLeft, MiddleCenter }
	/// <summary>
	/// Every texture reports 100 by 100, whatever it would hold in Unity.
	/// </summary>
	public class Texture : Object { public int width = 100, height = 100; }
	public class Texture2D : Texture { }
	public class Font : Object { }
	public class GUIStyle { public string name; public TextAnchor alignment; public Font font; }
	public class GUISkin : Object { public GUIStyle box = new GUIStyle { name = "box" }; }

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		// One recorded call: the line the start prints, where it lies on screen, its text, style and
		// texture names, and whether it is a button in a window (those lie above the rest).
		public class Call { public string line; public Rect rect; public string[] names; public bool button, inWindow; }

		public static List<Call> drawn = new List<Call>(), screen = new List<Call>();
		// The line of the button that the start clicked on the last screen: it returns true once.
		public static string clicked;
		static GUISkin current, builtIn = new GUISkin();
		static Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;
		static bool inWindow;

		public static GUISkin skin { get { return current ?? builtIn; } set { current = value; } }

		static string Add(string kind, Rect r, string text, GUIStyle style, Texture image)
		{
			Rect at = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			string line = $"{kind} {at.x:0},{at.y:0} {at.width:0}x{at.height:0} \"{text}\"" + (style == null ? "" : " " + style.name) + (image ? " [" + image.name + "]" : "");
			drawn.Add(new Call { line = line, rect = at, names = new[] { text, style?.name, image?.name }, button = kind == "Button", inWindow = inWindow });
			return line;
		}

		/// <summary>
		/// A button returns true only in the frame run right after the start clicked its recorded
		/// line, where Unity reacts to the pointer over its rect.
		/// </summary>
		public static bool Button(Rect r, string text) { return Add("Button", r, text, null, null) == clicked; }
		public static bool Button(Rect r, string text, GUIStyle style) { return Add("Button", r, text, style, null) == clicked; }
		public static bool Button(Rect r, Texture image) { return Add("Button", r, "", null, image) == clicked; }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return Add("Button", r, "", style, image) == clicked; }
		public static void Box(Rect r, string text) { Add("Box", r, text, null, null); }
		public static void Box(Rect r, string text, GUIStyle style) { Add("Box", r, text, style, null); }
		public static void Box(Rect r, Texture image) { Add("Box", r, "", null, image); }
		public static void DrawTexture(Rect r, Texture image) { Add("DrawTexture", r, "", null, image); }

		public static void BeginGroup(Rect r)
		{
			Add("Group", r, "", null, null);
			groups.Push(offset);
			offset = new Vector2(offset.x + r.x, offset.y + r.y);
		}

		public static void EndGroup() { offset = groups.Pop(); }
		public static Rect Window(int id, Rect r, WindowFunction func, string text) { return Window(id, r, func, text, null); }

		public static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style)
		{
			Add("Window", r, text, style, null);
			offset = new Vector2(r.x, r.y);
			inWindow = true;
			func(id);
			inWindow = false;
			offset = new Vector2();
			return r;
		}
	}

	public static class PlayerPrefs
	{
		// The saves, in memory for the whole run.
		public static SortedDictionary<string, object> store = new SortedDictionary<string, object>();

		static T Get<T>(string key, T missing) { return store.TryGetValue(key, out object v) && v is T t ? t : missing; }
		public static bool HasKey(string key) { return store.ContainsKey(key); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }
		public static void SetInt(string key, int value) { store[key] = value; }
		public static void SetFloat(string key, float value) { store[key] = value; }
		public static void SetString(string key, string value) { store[key] = value; }
	}

	/// <summary>
	/// The screen size is fixed at 800 by 480, unlike Unity, which reports the real display.
	/// </summary>
	public static class Screen { public static int width = 800, height = 480, sleepTimeout; }
	public static class SleepTimeout { public const int NeverSleep = -1; }
	public enum KeyCode { B, M, Escape }

	public static class Input
	{
		// Keys held now, and those that went down or up this frame; the start presses and releases them.
		public static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform;
		public static int loadedLevel;
		// The scene asked for, by index or by name: the start loads it when the frame ends.
		public static object levelToLoad;
		public static bool quitting;

		public static void LoadLevel(int index) { levelToLoad = index; }
		public static void LoadLevel(string name) { levelToLoad = name; }
		public static void Quit() { Host.Log("Application.Quit"); quitting = true; }
		public static void OpenURL(string url) { Host.Log("OpenURL " + url); }
	}

	public static class Time { public static float deltaTime, time, timeScale = 1; }
	public static class Mathf { public static int RoundToInt(float f) { return (int)System.Math.Round(f); } }

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A real HTTP GET, finished when it is made, so a yield on it waits one frame.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(3) };
		public string text, error;

		public WWW(string url)
		{
			try { text = client.GetStringAsync(url).Result; }
			catch (System.Exception e) { error = e.GetBaseException().Message; }
		}
	}

	// The engine's frame loop and messages: the start drives it.
	public static class Host
	{
		public class Routine { public MonoBehaviour owner; public IEnumerator steps; public float until; }

		public static List<GameObject> objects = new List<GameObject>();
		public static List<Routine> routines = new List<Routine>();
		internal static List<(Object obj, float at)> doomed = new List<(Object, float)>();

		public static void Log(object line) { System.Console.WriteLine(line); }
		static void Error(System.Exception e, MonoBehaviour b) { Log(e.GetType().Name + ": " + e.Message + " (" + b.GetType().Name + ")"); }
		internal static MethodInfo Method(MonoBehaviour b, string name) { return b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); }
		static List<MonoBehaviour> Behaviours() { return objects.Where(o => o.active).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList(); }

		// Sends a message by name, private methods too, to a behaviour of an active object; an
		// error in it is printed and the game goes on, as in the engine.
		public static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = Method(b, message);
			if (m == null || !b.gameObject.active || b.gameObject.destroyed) return;
			try { m.Invoke(b, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Error(e.InnerException, b); }
		}

		public static void Send(GameObject o, string message, params object[] args)
		{
			foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList()) Send(b, message, args);
		}

		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Behaviours()) Send(b, message, args);
		}

		// Runs a coroutine to its next yield; false once it has ended.
		internal static bool Step(Routine r)
		{
			try
			{
				if (!r.steps.MoveNext()) return false;
			}
			catch (System.Exception e)
			{
				Error(e, r.owner);
				return false;
			}
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.until = wait == null ? 0 : Time.time + wait.seconds;
			return true;
		}

		// One frame of 1/60 s.
		public static void Frame()
		{
			Time.deltaTime = Time.timeScale / 60;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().FindAll(b => !b.started)).Count > 0)
			{
				foreach (MonoBehaviour b in fresh)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			Broadcast("Update");
			foreach (GameObject o in objects)
			{
				// Bodies move by their velocity once a frame, after Update, with no gravity, drag
				// or collisions. Unity steps physics in fixed steps before Update.
				if (o.active && o.rigidbody) o.transform.position = o.transform.position + o.rigidbody.velocity * Time.deltaTime;
			}
			foreach (Routine r in routines.ToList())
			{
				if (!r.owner.gameObject.active || r.owner.gameObject.destroyed || (Time.time >= r.until && !Step(r))) routines.Remove(r);
			}
			GUI.drawn = new List<GUI.Call>();
			// OnGUI runs once a frame here, where Unity calls it for each GUI event, layout and
			// repaint at least.
			foreach (MonoBehaviour b in Behaviours())
			{
				GUI.skin = null;
				Send(b, "OnGUI");
			}
			GUI.screen = GUI.drawn;
			GUI.clicked = null;
			foreach (var d in doomed.FindAll(d => d.at <= Time.time))
			{
				doomed.Remove(d);
				objects.Remove(d.obj as GameObject);
				d.obj.destroyed = true;
			}
			Input.down.Clear();
			Input.up.Clear();
		}
	}
}
