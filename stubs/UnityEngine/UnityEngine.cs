// A plain stand-in for the Unity engine, which can't run here: only the members that the
// STRAWberries scripts and the example host call. The one collider is flat ground at y = 0,
// and the GUI draws nothing: it records each call as text for the host to show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public float sqrMagnitude { get { return x*x + y*y + z*z; } }
		public float magnitude { get { return MathF.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; } }
	}

	public struct Rect {
		/// <summary>
		/// The arguments are dropped, unlike Unity's Rect, which keeps its position and size.
		/// </summary>
		public Rect(float x, float y, float width, float height) {}
	}

	public struct RaycastHit {
		public Vector3 point;
	}

	public static class Mathf {
		public const float PI = MathF.PI;
		public static float Sin(float f) { return MathF.Sin(f); }
		public static float Cos(float f) { return MathF.Cos(f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
	}

	public static class Random {
		private static System.Random random = new System.Random();
		/// <summary>
		/// NextSingle stays below 1, so max is never returned, unlike Unity's float Range, which
		/// can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * random.NextSingle(); }
	}

	public static class Screen {
		public static int width = 800;
		public static int height = 600;
	}

	public static class Time {
		public static float deltaTime;
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// A turn of the given radians about an axis of unit length.
		private static Quaternion Axis(float radians, Vector3 a) {
			float s = MathF.Sin(radians / 2);
			return new Quaternion(a.x * s, a.y * s, a.z * s, MathF.Cos(radians / 2));
		}

		// Every caller looks with Vector3.up as up: a turn about up, then a tilt.
		public static Quaternion LookRotation(Vector3 f) {
			return Axis(MathF.Atan2(f.x, f.z), Vector3.up) * Axis(MathF.Atan2(-f.y, MathF.Sqrt(f.x*f.x + f.z*f.z)), Vector3.right);
		}

		public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view); }

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0, 1);
			float s = a.x*b.x + a.y*b.y + a.z*b.z + a.w*b.w < 0 ? -t : t;
			Quaternion q = new Quaternion(a.x*(1 - t) + b.x*s, a.y*(1 - t) + b.y*s, a.z*(1 - t) + b.z*s, a.w*(1 - t) + b.w*s);
			float n = MathF.Sqrt(q.x*q.x + q.y*q.y + q.z*q.z + q.w*q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(	a.w*b.x + a.x*b.w + a.y*b.z - a.z*b.y,
									a.w*b.y - a.x*b.z + a.y*b.w + a.z*b.x,
									a.w*b.z + a.x*b.y - a.y*b.x + a.z*b.w,
									a.w*b.w - a.x*b.x - a.y*b.y - a.z*b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}

		private static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y*b.z - a.z*b.y, a.z*b.x - a.x*b.z, a.x*b.y - a.y*b.x);
		}

		internal static Quaternion Euler(float x, float y, float z) {
			float r = MathF.PI / 180;
			return Axis(y*r, Vector3.up) * Axis(x*r, Vector3.right) * Axis(z*r, Vector3.forward);
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		// False for null and for a destroyed object, as the scripts rely on.
		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject o = (GameObject)original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = o.Copy(copies, position - o.transform.position);
			// Fields that pointed into the original point at the copies.
			foreach(Component c in copies.Values.OfType<Component>()) {
				foreach(FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if(f.GetValue(c) is Object v && copies.TryGetValue(v, out Object n)) {
						f.SetValue(c, n);
					}
				}
			}
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Takes effect at once and takes the object out of the scene, unlike Unity, which destroys
		/// at the end of the frame.
		/// </summary>
		public static void Destroy(Object o) {
			o.destroyed = true;
			if(o is GameObject g) {
				Engine.scene.Remove(g);
				g.components.ForEach(c => c.destroyed = true);
				g.children.ForEach(Destroy);
			}
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			// Only each object's own active flag counts, so a child of an inactive parent is still
			// found, unlike Unity, which skips objects not active in the hierarchy.
			return Engine.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal List<GameObject> children = new List<GameObject>();
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		internal GameObject Copy(Dictionary<Object, Object> copies, Vector3 offset) {
			GameObject g = new GameObject(name);
			g.activeSelf = activeSelf;
			copies[this] = g;
			g.components = components.Select(c => c.Copy(g, copies)).ToList();
			g.transform.position = transform.position + offset;
			foreach(GameObject child in children) {
				child.Copy(copies, offset).transform.parent = g.transform;
			}
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal Component Copy(GameObject g, Dictionary<Object, Object> copies) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = g;
			copies[this] = c;
			return c;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	public class Transform : Component {
		/// <summary>
		/// A plain field: moving a parent leaves its children where they are, unlike Unity, where
		/// position is in world space and follows the parent.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		private Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			// A null value throws here and the old parent keeps the child in its list, unlike
			// Unity, which takes null to detach.
			set { parentTransform = value; value.gameObject.children.Add(gameObject); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(float x, float y, float z) { rotation = rotation * Quaternion.Euler(x, y, z); }
	}

	public class Camera : Component {
		/// <summary>
		/// Gives the first Camera found, with no tag check, unlike Unity, which looks for an
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
	}

	public class CharacterController : Component {
		public bool isGrounded { get; private set; }

		// The ground stops the move.
		public void Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			p.y = MathF.Max(p.y, 0);
			transform.position = p;
		}
	}

	public static class Physics {
		// The flat ground at y = 0 is the only collider.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity) {
			Vector3 d = direction.normalized;
			float t = -origin.y / d.y;
			hit = new RaycastHit { point = origin + d * t };
			return t >= 0 && t <= maxDistance;
		}
	}

	public static class Resources {
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		// The host registers a prefab: it leaves the scene, with its children.
		public static void Add(string path, GameObject prefab) {
			prefabs[path] = prefab;
			Leave(prefab);
		}

		private static void Leave(GameObject g) {
			Engine.scene.Remove(g);
			g.children.ForEach(Leave);
		}

		public static Object Load(string path, Type type) { return prefabs.GetValueOrDefault(path); }
	}

	public enum KeyCode { Space, Escape, F, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		public static bool leftButton;
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && leftButton; }

		internal static void EndFrame() { lastKeys = new HashSet<KeyCode>(keys); }
	}

	public static class GUI {
		public static List<string> calls = new List<string>();
		public static string clicked;

		public static void Box(Rect position, string text) { calls.Add("Box: " + text); }
		public static void Label(Rect position, string text) { calls.Add("Label: " + text); }

		public static bool Button(Rect position, string text) {
			calls.Add("Button: " + text);
			return text == clicked;
		}
	}

	// What the host calls to play the engine's part: the scene, emptying it, and running a frame.
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();

		public static void Clear() {
			scene.Clear();
			Resources.prefabs.Clear();
			Input.keys.Clear();
			Input.EndFrame();
			Input.leftButton = false;
			Input.mousePosition = Vector3.zero;
			GUI.calls.Clear();
			GUI.clicked = null;
		}

		// Start once before a script's first Update, then every Update, then every OnGUI.
		public static void Frame() {
			GUI.calls.Clear();
			List<MonoBehaviour> scripts = Object.FindObjectsOfType<MonoBehaviour>().ToList();
			foreach(MonoBehaviour m in scripts.Where(m => !m.started)) {
				m.started = true;
				Call(m, "Start");
			}
			scripts.ForEach(m => Call(m, "Update"));
			// OnGUI runs once a frame here, unlike Unity, which can call it several times a frame,
			// once per GUI event.
			scripts.ForEach(m => Call(m, "OnGUI"));
			Input.EndFrame();
		}

		private static void Call(MonoBehaviour m, string method) {
			if(m && m.gameObject.activeSelf) {
				m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, null);
			}
		}
	}
}
