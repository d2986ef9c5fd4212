// Stand-in for the Unity engine, not the real thing: only the members the game's scripts call, in
// plain C#. Physics and rendering are not simulated; what a player would see or hear of the engine
// prints one line. The player loop that drives the scripts is in PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal bool destroyed;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => ((GameObject)original).Clone(position);

		// The object leaves the scene at the end of the frame.
		public static void Destroy(Object obj) => obj.destroyed = true;

		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;
	}

	public class GameObject : Object
	{
		public string tag;

		public readonly Transform transform;

		public bool activeSelf { get; private set; } = true;

		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			PlayerLoop.scene.Add(this);
		}

		public static GameObject Find(string name) => PlayerLoop.scene.FirstOrDefault(o => o.activeSelf && o.name == name);

		public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.scene.Where(o => o.activeSelf && o.tag == tag).ToArray();

		public void SetActive(bool value) => activeSelf = value;

		/// <summary>
		/// Unlike Unity, the transform is not in the component list here, so asking for
		/// typeof(Transform) gives null; the transform field is the only way to it.
		/// </summary>
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

		public T AddComponent<T>() where T : Component, new()
		{
			// Unity runs Awake inside AddComponent on an active object; here Awake waits for the
			// next Frame of the player loop.
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
			{
				received |= PlayerLoop.Call(script, methodName);
			}
			if (!received)
			{
				Debug.Log("Error: SendMessage " + methodName + " has no receiver");
			}
		}

		internal GameObject Clone(Vector3 position)
		{
			GameObject clone = new GameObject(name + "(Clone)") { tag = tag, activeSelf = activeSelf };
			clone.transform.position = position;
			// Only components are copied, not child objects, unlike Unity's Instantiate, which
			// copies the whole hierarchy; the copies are shallow, so reference fields still point
			// where the original's did.
			clone.components.AddRange(components.Select(c => c.Clone(clone)));
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);

		internal Component Clone(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		// Runs the routine up to its first yield now, then one step a frame.
		public void StartCoroutine_Auto(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				PlayerLoop.coroutines.Add(routine);
			}
		}
	}

	public class Transform : Component
	{
		public Vector3 position;

		public Vector3 localScale = new Vector3(1, 1, 1);

		private readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Set only: unlike Unity, there is no getter, the old parent keeps the child, and the
		/// child's position does not follow the parent.
		/// </summary>
		public Transform parent { set => value.children.Add(this); }

		// Direct children only, inactive ones included.
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float magnitude => MathF.Sqrt(x * x + y * y);

		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static float Distance(Vector3 a, Vector3 b) => Length(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 Normalize(Vector3 v)
		{
			float length = Length(v.x, v.y, v.z);
			return new Vector3(v.x / length, v.y / length, v.z / length);
		}

		private static float Length(float x, float y, float z) => MathF.Sqrt(x * x + y * y + z * z);
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public static class Random
	{
		// Seeded, so that a run with the same input plays the same boards.
		private static readonly System.Random random = new System.Random(1);

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Mathf
	{
		public static float Min(float a, float b) => Math.Min(a, b);

		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Time
	{
		public static float time;

		public static float deltaTime = 0.02f;
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static Vector3 acceleration;

		public static KeyCode key;

		// The key held in the frame before; the player loop sets it at the end of each frame.
		internal static KeyCode lastKey;

		public static bool GetKeyDown(KeyCode k) => k == key && k != lastKey;
	}

	public static class PlayerPrefs
	{
		public static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ball-puzzle.prefs");

		private static Dictionary<string, int> prefs;

		private static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static int GetInt(string key) => Prefs.GetValueOrDefault(key);

		public static void SetInt(string key, int value) => Prefs[key] = value;

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Resources
	{
		// What the host put there, by path.
		public static readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();

		public static Object Load(string path) => assets[path][0];

		public static Object[] LoadAll(string path, Type systemTypeInstance) => assets[path].Where(systemTypeInstance.IsInstanceOfType).ToArray();
	}

	public static class Application
	{
		public static bool quit;

		internal static int? level;

		public static void LoadLevel(int index)
		{
			Debug.Log("load level " + index);
			level = index;
		}

		// As on a device, the preferences are saved when the game quits.
		public static void Quit()
		{
			Debug.Log("quit");
			quit = true;
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url) => Debug.Log("open " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
	}

	public class Rigidbody2D : Component
	{
		public void AddForce(Vector2 force) => Debug.Log($"force {gameObject.name} {force.x:0.##} {force.y:0.##}");
	}

	public class Collision2D
	{
		public Vector2 relativeVelocity;
	}

	public class AudioSource : Component
	{
		/// <summary>
		/// Both start at 0 in this stub; a Unity AudioSource starts with volume and pitch at 1.
		/// </summary>
		public float volume, pitch;

		public void Play() => Debug.Log($"play {gameObject.name} volume {volume:0.##} pitch {pitch:0.##}");
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Sprite : Object
	{
	}
}
