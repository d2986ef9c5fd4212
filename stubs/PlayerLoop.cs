// Stand-in for the Unity engine's player loop, not the real thing: the host builds each scene in
// code and calls Frame once a frame and Tap for a touch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static readonly List<GameObject> scene = new List<GameObject>();

		internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

		// Builds the objects of the level with that index.
		public static Action<int> build;

		public static void Load(int level)
		{
			scene.Clear();
			coroutines.Clear();
			build(level);
		}

		public static void Frame()
		{
			foreach (MonoBehaviour script in Scripts().Where(s => !s.awoken))
			{
				script.awoken = true;
				Call(script, "Awake");
			}
			foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
			{
				script.started = true;
				Call(script, "Start");
			}
			foreach (MonoBehaviour script in Scripts())
			{
				Call(script, "Update");
			}
			foreach (IEnumerator routine in coroutines.ToArray())
			{
				if (!routine.MoveNext())
				{
					coroutines.Remove(routine);
				}
			}
			scene.RemoveAll(o => o.destroyed);
			Input.lastKey = Input.key;
			if (Application.level is int level)
			{
				Application.level = null;
				Load(level);
			}
			Time.time += Time.deltaTime;
		}

		// A tap on the nearest object within 0.5 that takes taps, as on its collider.
		public static void Tap(float x, float y)
		{
			Vector3 point = new Vector3(x, y, 0);
			GameObject hit = scene.Where(o => o.activeSelf && Has(o, "OnMouseDown") && Vector3.Distance(o.transform.position, point) <= 0.5f)
				.OrderBy(o => Vector3.Distance(o.transform.position, point)).FirstOrDefault();
			hit?.SendMessage("OnMouseDown");
		}

		public static bool Has(GameObject obj, string methodName) => obj.components.Any(c => c is MonoBehaviour && c.GetType().GetMethod(methodName) != null);

		internal static bool Call(MonoBehaviour script, string methodName)
		{
			var method = script.GetType().GetMethod(methodName);
			method?.Invoke(script, null);
			return method != null;
		}

		// Scripts of objects that are active when their turn comes.
		private static IEnumerable<MonoBehaviour> Scripts() => scene.ToArray().Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray());
	}
}
