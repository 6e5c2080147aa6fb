// Stand-in for the Unity engine (not the engine's code): objects, components and their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		[NonSerialized] string objectName = "";
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Clones a GameObject with its children and components. Public fields are copied (lists and arrays as
		/// new copies); a reference into the cloned hierarchy points to its clone. The clone starts next frame.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only GameObjects clone here: passing a component throws InvalidCastException.
			// Unity's Instantiate clones that component's object and returns the copied component.
			GameObject source = (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = source.Clone(null, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		// Script fields are copied when public, as the engine's serialiser does; the engine's own when not NonSerialized.
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || t.Assembly == typeof(Object).Assembly && !f.IsDefined(typeof(NonSerializedAttribute), false))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<object, object> map) {
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float t) {
			Host.destroys.Add(new KeyValuePair<Object, float>(obj, Host.now + t));
		}

		// Finds disabled scripts too, in the order their objects were made.
		public static T[] FindObjectsOfType<T>() where T : Object {
			return Host.scene.SelectMany(o => o.components).OfType<T>().ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";

		public GameObject(string name, params Type[] types) {
			this.name = name;
			Attach(new Transform());
			Host.scene.Add(this);
			foreach (Type type in types)
				AddComponent(type);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		// Null public strings, arrays and lists start empty, as the engine's serialiser leaves them.
		Component AddComponent(Type type) {
			Component c = Attach((Component)Activator.CreateInstance(type));
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null) {
					if (f.FieldType == typeof(string))
						f.SetValue(c, string.Empty);
					else if (f.FieldType.IsArray)
						f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			return c;
		}

		Component Attach(Component c) {
			c.owner = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			// An undefined tag gives null in this stub, unlike Unity, which throws for a tag that
			// is not defined.
			return Host.scene.FirstOrDefault(o => o.tag == tag);
		}

		internal GameObject Clone(Transform parent, Dictionary<object, object> map) {
			GameObject clone = new GameObject(name);
			clone.tag = tag;
			clone.transform.SetParent(parent);
			map[transform] = clone.transform;
			foreach (Component c in components.Skip(1))
				map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in transform.children)
				child.gameObject.Clone(clone.transform, map);
			return clone;
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public string tag { get { return owner.tag; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component {
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component {
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
				if (found == null)
					found = child.GetComponentInChildren<T>();
			return found;
		}
	}

	/// <summary>
	/// position is the parent's position plus localPosition; rotation and scale of parents are ignored.
	/// </summary>
	public class Transform : Component {
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Keeps the world position.
		public Transform parent {
			get { return parentTransform; }
			set { Vector3 p = position; SetParent(value); position = p; }
		}

		internal void SetParent(Transform value) {
			if ((object)parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = value;
			if ((object)value != null)
				value.children.Add(this);
		}

		public void Translate(Vector3 v) {
			// Moves along world axes. Unity's Translate(Vector3) moves in the object's own space
			// by default, which differs once the rotation is not identity.
			position = position + v;
		}

		public void Translate(float x, float y, float z) {
			Translate(new Vector3(x, y, z));
		}

		public Transform FindChild(string childName) {
			// Matches direct children by exact name only, while Unity's Find also follows paths
			// such as a/b.
			return children.FirstOrDefault(c => c.name == childName);
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool started;

		// Runs the routine at once up to its first yield; the frames resume it.
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine(this, routine);
			Host.routines.Add(c);
			if (!c.Step())
				Host.routines.Remove(c);
			return c;
		}
	}

	public sealed class Coroutine {
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		int wakeFrame;
		float wakeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal bool due { get { return Host.frame >= wakeFrame && Host.now >= wakeTime - 1e-5f; } }

		// WaitForSeconds waits that much simulated time; anything else waits for the next frame.
		internal bool Step() {
			if (!routine.MoveNext())
				return false;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			// WaitForEndOfFrame waits a whole frame here, whereas in Unity it resumes near the end
			// of the same frame.
			wakeFrame = Host.frame + 1;
			wakeTime = Host.now + (wait != null ? wait.seconds : 0);
			return true;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate {
	}

	public class WaitForEndOfFrame {
	}

	public class HideInInspector : Attribute {
	}
}
