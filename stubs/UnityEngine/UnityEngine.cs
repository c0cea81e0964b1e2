// Stands in for the Unity engine: only what the seven scripts, the start and the tests use, with no
// hierarchy, no renderer (GUI writes text lines) and a box-only 2D physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
	public string name { get; set; }
	internal bool destroyed;

	public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

	public static Object Instantiate(Object original) {
		// Only GameObjects can be cloned here, and only public component fields are copied; Unity
		// also clones components directly and copies serialized private fields.
		GameObject o = (GameObject)original, go = new GameObject(o.name + "(Clone)");
		go.tag = o.tag;
		go.layer = o.layer;
		go.components.Clear();
		foreach (Component c in o.components) {
			Component n = go.Add((Component)Activator.CreateInstance(c.GetType()));
			foreach (FieldInfo f in c.GetType().GetFields())
				f.SetValue(n, f.GetValue(c));
		}
		return go;
	}

	/// <summary>
	/// Destruction and OnDestroy happen at once here, while Unity defers destroying the object
	/// until after the current Update loop.
	/// </summary>
	public static void Destroy(Object obj) {
		if (!obj)
			return;
		obj.destroyed = true;
		GameObject go = obj as GameObject;
		if (go == null)
			return;
		GameObject.live.Remove(go);
		foreach (Component c in go.components)
			c.destroyed = true;
		foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
			b.Send("OnDestroy");
	}

	public static T[] FindObjectsOfType<T>() where T : Component {
		return GameObject.live.SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();
	}
}

public class GameObject : Object {
	public static List<GameObject> live = new List<GameObject>();
	public List<Component> components = new List<Component>();
	public string tag;
	public int layer;
	public GameObject gameObject { get { return this; } }
	public Transform transform { get { return GetComponent<Transform>(); } }

	public GameObject(string name) {
		this.name = name;
		live.Add(this);
		AddComponent<Transform>();
	}

	internal Component Add(Component c) {
		c.gameObject = this;
		components.Add(c);
		return c;
	}

	public T AddComponent<T>() where T : Component, new() { return (T)Add(new T()); }
	public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
	public static GameObject FindGameObjectWithTag(string tag) { return live.FirstOrDefault(g => g.tag == tag); }
	public static GameObject[] FindGameObjectsWithTag(string tag) { return live.Where(g => g.tag == tag).ToArray(); }
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	/// <summary>
	/// Returns only the object's own components, since this stub has no hierarchy; Unity also
	/// searches child objects.
	/// </summary>
	public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.components.OfType<T>().ToArray(); }
}

public class Transform : Component {
	public Vector3 position, localScale = new Vector3(1, 1, 1);

	public void Translate(float x, float y, float z) {
		position = new Vector3(position.x + x, position.y + y, position.z + z);
	}
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal bool started;

	internal void Send(string method) {
		MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null)
			m.Invoke(this, null);
	}
}

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

	public bool Overlaps(Rect other) {
		return other.x + other.width > x && other.x < x + width && other.y + other.height > y && other.y < y + height;
	}
}

public struct Color {
	public float r, g, b;
	/// <summary>
	/// Each channel is capped at 1 and there is no alpha; Unity's Color constructor keeps values
	/// above 1 unchanged.
	/// </summary>
	public Color(float r, float g, float b) { this.r = Math.Min(r, 1); this.g = Math.Min(g, 1); this.b = Math.Min(b, 1); }
}

public struct LayerMask {
	public int value;
	public static implicit operator int(LayerMask mask) { return mask.value; }
	public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
}

public static class Mathf {
	public static float Abs(float f) { return Math.Abs(f); }
}

public static class Random {
	static System.Random generator = new System.Random();
	public static float value { get { return (float)generator.NextDouble(); } }
	public static int Range(int min, int max) { return generator.Next(min, max); }
	public static float Range(float min, float max) { return min + value * (max - min); }
}

public static class Time {
	public static float deltaTime;
}

public static class Input {
	public static Dictionary<string, float> axes = new Dictionary<string, float>();
	public static string buttonDown;
	public static float GetAxis(string axisName) { return axes.GetValueOrDefault(axisName); }
	/// <summary>
	/// True on every frame while the command sets this button, unlike Unity, where it is true only
	/// on the frame the button is pressed.
	/// </summary>
	public static bool GetButtonDown(string buttonName) { return buttonName == buttonDown; }
}

public static class GUI {
	public static List<string> lines = new List<string>();
	public static string clicked;
	public static void Box(Rect position, string text) { lines.Add(text); }
	public static void Label(Rect position, string text) { lines.Add(text); }

	public static bool Button(Rect position, string text) {
		lines.Add("[" + text + "]");
		return text == clicked;
	}
}

public static class Application {
	public static Action<int> levelLoader;
	public static bool quit;
	public static void LoadLevel(int index) { levelLoader(index); }
	public static void Quit() { quit = true; }

	// One frame: Start for new behaviours, FixedUpdate, the physics step, Update, OnGUI.
	public static void Frame(float deltaTime) {
		Time.deltaTime = deltaTime;
		GUI.lines.Clear();
		Send("Start");
		Send("FixedUpdate");
		foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			body.Step(deltaTime);
		Send("Update");
		Send("OnGUI");
	}

	static void Send(string method) {
		foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
			if (b && b.enabled && b.started != (method == "Start")) {
				b.started = true;
				b.Send(method);
			}
	}
}

public struct AnimatorStateInfo {
	public string name;
	public bool IsName(string name) { return name == this.name; }
}

public class Animator : Behaviour {
	public Dictionary<string, object> values { get; } = new Dictionary<string, object>();
	public Func<Animator, string> rule;
	public void SetBool(string name, bool value) { values[name] = value; }
	public void SetFloat(string name, float value) { values[name] = value; }
	public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = rule(this) }; }
}

public class Light : Behaviour {
}

public class Sprite : Object {
	public Rect rect;
}

public class SpriteRenderer : Component {
	public Color color = new Color(1, 1, 1);
	public Sprite sprite;
}

public class Collider2D : Behaviour {
	public Vector2 size;

	internal Rect Box() {
		return new Rect(transform.position.x - size.x / 2, transform.position.y - size.y / 2, size.x, size.y);
	}

	internal static bool Near(Rect a, Rect b, float radius) {
		float dx = Math.Max(Math.Max(a.x - b.x - b.width, b.x - a.x - a.width), 0);
		float dy = Math.Max(Math.Max(a.y - b.y - b.height, b.y - a.y - a.height), 0);
		return dx * dx + dy * dy <= radius * radius;
	}

	public bool IsTouchingLayers() {
		return FindObjectsOfType<Collider2D>().Any(c => c != this && Near(Box(), c.Box(), 0.001f));
	}
}

public class PolygonCollider2D : Collider2D {
}

public static class Physics2D {
	public static Collider2D OverlapCircle(Vector2 point, float radius, LayerMask layerMask) {
		return Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Collider2D.Near(new Rect(point.x, point.y, 0, 0), c.Box(), radius));
	}
}

public class Rigidbody2D : Component {
	public Vector2 velocity;
	Vector2 force;

	public void AddForce(Vector2 force) {
		this.force = new Vector2(this.force.x + force.x, this.force.y + force.y);
	}

	// Gravity and the forces added since the last step, then the body stops on the collider it meets.
	internal void Step(float deltaTime) {
		velocity = new Vector2(velocity.x + force.x * deltaTime, velocity.y + (force.y - 9.81f) * deltaTime);
		force = new Vector2(0, 0);
		transform.Translate(velocity.x * deltaTime, velocity.y * deltaTime, 0);
		Collider2D own = GetComponent<Collider2D>();
		Collider2D hit = FindObjectsOfType<Collider2D>().FirstOrDefault(c => c != own && own.Box().Overlaps(c.Box()));
		if (hit) {
			Rect box = hit.Box();
			transform.position.y = velocity.y > 0 ? box.y - own.size.y / 2 : box.y + box.height + own.size.y / 2;
			velocity = new Vector2(0, 0);
		}
	}
}
