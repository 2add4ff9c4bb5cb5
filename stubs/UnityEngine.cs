// Stand-in for the Unity engine: only the members this project calls, and a small frame loop
// (EngineLoop) that the host steps in place of the Unity player. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;

		public static Object Instantiate(Object original) { return original.Copy(null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			if (copy is GameObject go) { go.transform.position = position; go.transform.rotation = rotation; }
			return copy;
		}
		internal virtual Object Copy(Transform parent) { return (Object)MemberwiseClone(); }
		/// <summary>
		/// The object is destroyed at once, while Unity delays Destroy until the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) { DestroyImmediate(obj); }
		public static void DestroyImmediate(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			obj.destroyed = true;
			// A component passed here is only flagged and stays in its object's list, whereas
			// Unity removes it.
			if (obj is GameObject go) go.OnDestroy();
		}
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o is null && this == null; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }
	}

	public class GameObject : Object
	{
		// Every object of the scene; a prefab (Resources.Load, or a copy's template) is not in it.
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf = true;
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, true) {}
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (inScene) scene.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// No OnEnable or OnDisable is called, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		// Visual components are there on first call, as on a placeholder that has all its art;
		// the project's own MonoBehaviours are only there when added.
		public Component GetComponent(Type type)
		{
			Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c));
			if (found == null && !typeof(MonoBehaviour).IsAssignableFrom(type)) found = AddComponent(type);
			return found;
		}
		/// <summary>
		/// Inactive objects are searched too, unlike Unity's default, and no component is added
		/// when none is found.
		/// </summary>
		public Component GetComponentInChildren(Type type)
		{
			Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c));
			foreach (Transform child in transform.children) { if (found == null) found = child.gameObject.GetComponentInChildren(type); }
			return found;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && scene.Contains(this)) mb.Call("Awake");
			return c;
		}

		public static GameObject Find(string name) { return scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
			{
				// A method that no component has is skipped silently, while Unity by default logs
				// an error.
				MethodInfo m = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { Convert.ChangeType(value, m.GetParameters()[0].ParameterType) });
			}
		}

		internal override Object Copy(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name, true) { activeSelf = activeSelf };
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.parent = parent;
			foreach (Component c in components.Where(c => !(c is Transform)))
			{
				Component cc = (Component)c.Copy(null);
				cc.gameObject = copy;
				copy.components.Add(cc);
			}
			foreach (Transform child in transform.children.ToList()) child.gameObject.Copy(copy.transform);
			foreach (MonoBehaviour mb in copy.components.OfType<MonoBehaviour>()) mb.Call("Awake");
			return copy;
		}

		internal void OnDestroy()
		{
			scene.Remove(this);
			foreach (Transform child in transform.children.ToList()) DestroyImmediate(child.gameObject);
			if (transform.parent != null) transform.parent.children.Remove(transform);
			foreach (Component c in components) c.destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
	}

	public class Transform : Component, IEnumerable
	{
		// The children, as Unity's Transform enumerates them (a copy: they may be destroyed meanwhile).
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 world = position;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (_parent != null) _parent.children.Add(this);
				position = world;
			}
		}
		public Vector3 position
		{
			// Parent rotation and scale are ignored, unlike Unity.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
	}

	public class MonoBehaviour : Component
	{
		class Routine { public IEnumerator body; public float wakeAt; }
		readonly List<Routine> routines = new List<Routine>();
		readonly List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();
		internal bool started;

		internal object Call(string method)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return m == null ? null : m.Invoke(this, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Call(methodName)); }
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { body = routine };
			if (Resume(r)) routines.Add(r);
			return new Coroutine();
		}
		public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName)); }

		// Runs the routine up to its next yield; false once it has ended.
		bool Resume(Routine r)
		{
			if (!r.body.MoveNext()) return false;
			// Only WaitForSeconds delays a routine. Any other yielded value, a nested coroutine
			// included, resumes on the next Tick, while Unity waits for a nested coroutine to
			// finish.
			r.wakeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			return true;
		}

		internal void Tick()
		{
			if (!started) { started = true; Call("Start"); }
			Call("Update");
			foreach (Routine r in routines.ToList())
			{
				if (destroyed) return;
				if (r.wakeAt <= Time.time && !Resume(r)) routines.Remove(r);
			}
			foreach (var inv in invokes.Where(i => i.Key <= Time.time).ToList()) { invokes.Remove(inv); Call(inv.Value); }
		}
	}

	/// <summary>The frame loop of the player: the host steps it once per frame.</summary>
	public static class EngineLoop
	{
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (GameObject go in GameObject.scene.ToList())
			{
				// Objects that are inactive in the hierarchy are skipped, so their coroutines
				// pause and resume once the object is shown again, whereas Unity stops a
				// deactivated object's coroutines.
				if (!go.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) if (!go.destroyed) mb.Tick();
			}
			Input.wheel = 0;
		}
		/// <summary>Empties the scene, as a new scene does.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.scene.ToList()) Object.DestroyImmediate(go);
			Time.time = 0;
			Input.held.Clear();
			Input.wheel = 0;
			Input.mousePosition = Vector3.zero;
			Resources.asked.Clear();
			SceneManagement.SceneManager.asked.Clear();
		}
	}

	// A field the scene does not wire: the game fills it at run time.
	public class HideInInspector : Attribute {}

	public class Coroutine {}
	public class WaitForSeconds { public float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && c == this; }
		public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
	}

	public static class Mathf
	{
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Clamp(int v, int min, int max) { return Math.Max(min, Math.Min(max, v)); }
		public static float Clamp01(float v) { return Math.Max(0f, Math.Min(1f, v)); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();
		/// <summary>An int in [min, max), as Unity's int overload.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	/// <summary>Input as the host sets it each frame: the buttons held, the mouse, the wheel.</summary>
	public static class Input
	{
		public static readonly HashSet<string> held = new HashSet<string>();
		public static float wheel;
		public static Vector3 mousePosition;
		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		// The arrow keys drive the Horizontal and Vertical axes, as in the default input settings.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel") return wheel;
			if (axisName == "Horizontal") return (held.Contains("Right") ? 1 : 0) - (held.Contains("Left") ? 1 : 0);
			if (axisName == "Vertical") return (held.Contains("Up") ? 1 : 0) - (held.Contains("Down") ? 1 : 0);
			return 0;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These sizes are fixed, whereas Unity reports the real screen or window.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public static class Resources
	{
		// The paths asked for, for the host to read; missing art: a blank placeholder named after the path.
		public static readonly List<string> asked = new List<string>();
		public static Object Load(string path)
		{
			asked.Add(path);
			if (path.StartsWith("Materials/")) return new Material { name = path };
			return new GameObject(path, false);
		}
	}

	public class Material : Object {}

	public class MeshRenderer : Component
	{
		public Material material;
	}
}

namespace UnityEngine.UI {}
namespace UnityEngine.SocialPlatforms {}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scenes asked for; this build has no other scene to load.
		public static readonly List<string> asked = new List<string>();
		public static void LoadScene(string sceneName) { asked.Add(sceneName); }
	}
}
