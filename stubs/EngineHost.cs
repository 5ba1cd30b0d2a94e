// Stand-in for the Unity engine: the player loop, levels, prefabs, Invoke, Destroy and the
// events that the host prints; also Application, QualitySettings and Resources.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(GameObject target, float due)> doomed = new List<(GameObject, float)>();
		static bool loading, buildingPrefab;
		static int levelToLoad = -1;

		// Every engine event: "level N", "spawn NAME (x, y, z)", "destroy NAME", "sound CLIP", "quit".
		public static Action<string> hook;
		public static bool quitRequested;

		internal static void Report(string e) { hook?.Invoke(e); }

		public static void RegisterLevel(int index, Action builder) { levels[index] = builder; }

		// The objects that build creates stand outside the level until they are instantiated.
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			buildingPrefab = true;
			try { prefabs[path] = build(); }
			finally { buildingPrefab = false; }
		}

		internal static GameObject Prefab(string path)
		{
			GameObject prefab;
			return prefabs.TryGetValue(path, out prefab) ? prefab : null;
		}

		internal static void Created(GameObject go)
		{
			if (buildingPrefab) go.isPrefab = true;
			else objects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.isPrefab) return;
			components.Add(c);
			if (!loading) Send(c, "Awake");
		}

		internal static void RequestLevel(int index) { levelToLoad = index; }

		// Destroys every object of the current level, builds the new one, then runs its Awakes.
		public static void LoadLevel(int index)
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			components.Clear();
			invokes.Clear();
			doomed.Clear();
			levelToLoad = -1;
			loading = true;
			try { levels[index](); }
			finally { loading = false; }
			foreach (Component c in components.ToArray()) Send(c, "Awake");
			Report("level " + index);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			GameObject clone = CloneTree(original, null, map);
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			Report("spawn " + clone.name + " " + position);
			foreach (var pair in map)
				if (pair.Value is Component && !(pair.Value is Transform)) Added((Component)pair.Value);
			return clone;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			go.isStatic = original.isStatic;
			go.layer = original.layer;
			go.SetActive(original.activeSelf);
			map[original] = go;
			map[original.transform] = go.transform;
			Transform t = go.transform, o = original.transform;
			if (parent != null) t.parent = parent;
			t.localPosition = o.localPosition;
			t.localRotation = o.localRotation;
			t.localScale = o.localScale;
			for (int i = 1; i < original.components.Count; i++)
			{
				Component c = (Component)Activator.CreateInstance(original.components[i].GetType());
				go.Attach(c);
				map[original.components[i]] = c;
			}
			foreach (Transform child in o.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		// Public fields are copied; references into the original's hierarchy point at the clone's
		// counterparts, and materials and meshes are the clone's own copies.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (!f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			object mapped;
			if (v == null) return null;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Material) return new Material((Material)v);
			if (v is Mesh) return ((Mesh)v).Copy();
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			return v;
		}

		internal static void Destroy(Object obj, float t)
		{
			// Destroying a component here dooms its whole GameObject, unlike Unity, which removes
			// only that component.
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) doomed.Add((go, Time.time + t));
		}

		internal static void Invoke(MonoBehaviour target, string method, float time) { invokes.Add((target, method, Time.time + time)); }

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Calls a message by name, private ones too; false when the type has none.
		internal static bool Send(Component c, string message, params object[] args)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return false;
			MethodInfo m;
			var key = (c.GetType(), message);
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				methods[key] = m;
			}
			if (m == null) return false;
			try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}

		static bool Runs(Component c) { return !c.destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy; }

		internal static IEnumerable<T> Active<T>() where T : Component
		{
			foreach (Component c in components.ToArray())
				if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) yield return t;
		}

		// One frame: Starts, Updates, due Invokes, physics and particles, destroyed objects leave,
		// a requested level loads, and the clock moves on.
		public static void Step()
		{
			var behaviours = new List<MonoBehaviour>(Active<MonoBehaviour>());
			foreach (MonoBehaviour b in behaviours)
				if (!b.started && Runs(b)) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in behaviours)
				if (b.started && Runs(b)) Send(b, "Update");
			foreach (var call in invokes.ToArray())
				if (call.due <= Time.time + 1e-4f)
				{
					invokes.Remove(call);
					Send(call.target, call.method);
				}
			Physics.Step();
			ParticleSystem.StepAll();
			foreach (var d in doomed.ToArray())
				if (d.due <= Time.time + 1e-4f)
				{
					doomed.Remove(d);
					if (!d.target.destroyed) DestroyNow(d.target);
				}
			if (levelToLoad >= 0) LoadLevel(levelToLoad);
			Input.EndFrame();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}

		static void DestroyNow(GameObject go)
		{
			Report("destroy " + go.name);
			go.transform.parent = null;
			var stack = new Stack<GameObject>();
			stack.Push(go);
			while (stack.Count > 0)
			{
				GameObject g = stack.Pop();
				g.destroyed = true;
				objects.Remove(g);
				foreach (Component c in g.components) { c.destroyed = true; components.Remove(c); }
				foreach (Transform child in g.transform.children) stack.Push(child.gameObject);
			}
		}
	}

	public static class Application
	{
		/// <summary>
		/// Always false in this stub, while Unity gives true when running in the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Setting this has no effect here, where every Step advances the clock by Time.deltaTime;
		/// in Unity it asks for a frame rate.
		/// </summary>
		public static int targetFrameRate;

		public static void LoadLevel(int index) { EngineHost.RequestLevel(index); }

		public static void Quit()
		{
			EngineHost.quitRequested = true;
			EngineHost.Report("quit");
		}
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Never read in this stub; in Unity it ties frames to the display's refresh.
		/// </summary>
		public static int vSyncCount;
	}

	public static class Resources
	{
		/// <summary>
		/// Only paths registered through RegisterPrefab are found here, not assets in Resources
		/// folders as in Unity; any other path gives null.
		/// </summary>
		public static Object Load(string path) { return EngineHost.Prefab(path); }
	}
}
