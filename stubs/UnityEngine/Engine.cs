// Stand-in for the Unity engine (not the engine's code): the frame loop, simulated time, input, levels, and
// the small driver that does the host's part (frames, clicks, prefabs, level builders).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Time {
		// One frame's fixed step of simulated time: nothing really waits.
		public static float deltaTime { get { return 1 / 60f; } }
	}

	public static class Input {
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.clicked; }
		public static Vector3 mousePosition { get { return Host.clickPoint; } }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application {
		public static int loadedLevel { get; private set; }

		// Destroys the scene and builds level n where the host gave a builder for it.
		public static void LoadLevel(int n) {
			loadedLevel = n;
			Host.Load(n);
		}
	}

	/// <summary>
	/// The host's part: run frames, click at a point, keep objects out of the scene as prefabs, and give the
	/// builder of a level.
	/// </summary>
	public static class Host {
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static float now;
		internal static int frame;
		internal static bool clicked;
		internal static Vector3 clickPoint;
		static Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();

		/// <summary>Raised after each level load, with the level's number.</summary>
		public static event Action<int> LevelLoaded;

		internal static void Load(int n) {
			foreach (GameObject o in scene.ToArray())
				DestroyNow(o);
			routines.Clear();
			destroys.Clear();
			Action build;
			if (levels.TryGetValue(n, out build))
				build();
			if (LevelLoaded != null)
				LevelLoaded(n);
		}

		public static void AddLevel(int n, Action build) {
			levels[n] = build;
		}

		// Takes the object and its children out of the scene: it never starts or updates, its clones do.
		public static void MakePrefab(GameObject prefab) {
			scene.Remove(prefab);
			foreach (Transform child in prefab.transform.children)
				MakePrefab(child.gameObject);
		}

		// Start on scripts not yet started, Update, coroutines, then due destroys.
		public static void Frame() {
			frame++;
			now += Time.deltaTime;
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
				if (!b.started && b.enabled && !b.destroyed) {
					b.started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
				if (b.started && b.enabled && !b.destroyed)
					Send(b, "Update");
			foreach (Coroutine c in routines.ToArray())
				if (c.owner.destroyed || c.due && !c.Step())
					routines.Remove(c);
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= now + 1e-5f) {
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			clicked = false;
		}

		// One frame with the mouse button pressed at this point of the screen.
		public static void Click(Vector3 point) {
			clicked = true;
			clickPoint = point;
			Frame();
		}

		// Start and Update are found by name, private ones too, on the most derived class that declares them.
		static void Send(MonoBehaviour b, string message) {
			Tuple<Type, string> key = Tuple.Create(b.GetType(), message);
			MethodInfo method;
			if (!messages.TryGetValue(key, out method)) {
				for (Type t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = method;
			}
			try {
				if (method != null)
					method.Invoke(b, null);
			}
			catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// Destroying a GameObject destroys its children.
		static void DestroyNow(Object obj) {
			if (obj.destroyed)
				return;
			obj.destroyed = true;
			if (obj is Component) {
				((Component)obj).owner.components.Remove((Component)obj);
				return;
			}
			GameObject o = (GameObject)obj;
			scene.Remove(o);
			o.transform.SetParent(null);
			foreach (Component part in o.components)
				part.destroyed = true;
			foreach (Transform child in o.transform.children.ToArray())
				DestroyNow(child.gameObject);
		}
	}
}
