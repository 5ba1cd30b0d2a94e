// Drives the example's levels for the tests: loads a level with a fixed seed, holds keys and
// gamepad axes for a number of frames, and keeps the engine's events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	/// <summary>
	/// The hook appends every engine event here, and Load clears it, so counts only cover events
	/// since the latest load.
	/// </summary>
	public static readonly List<string> events = new List<string>();
	/// <summary>
	/// Levels.Register runs only on the first Load in the process, because this flag is static.
	/// </summary>
	static bool registered;

	/// <summary>
	/// Order matters here: the seed is set before the level loads so its setup is repeatable, input
	/// is reset to no keys and no axes so keys from an earlier test are not still held, and the log
	/// is cleared before LoadLevel so the load's own events, such as "level 1", stay in it.
	/// </summary>
	public static void Load(int level, int seed = 1)
	{
		if (!registered) Levels.Register();
		registered = true;
		UnityEngine.Random.seed = seed;
		EngineHost.hook = events.Add;
		EngineHost.quitRequested = false;
		Input.Feed(new KeyCode[0], new Dictionary<int, float>());
		events.Clear();
		EngineHost.LoadLevel(level);
	}

	public static void Run(int frames, params KeyCode[] keys) { Run(frames, new Dictionary<int, float>(), keys); }

	/// <summary>
	/// Input is fed once and held unchanged for every frame, so a later Run with no keys releases
	/// them; zero frames only changes the input.
	/// </summary>
	public static void Run(int frames, Dictionary<int, float> axes, params KeyCode[] keys)
	{
		Input.Feed(keys, axes);
		for (int i = 0; i < frames; i++) EngineHost.Step();
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

	/// <summary>
	/// For "player/graphics/body/head", only "player" is found with GameObject.Find, and each later
	/// name is looked up among the children of the previous one.
	/// </summary>
	public static Transform Part(string path)
	{
		string[] names = path.Split('/');
		Transform t = Find(names[0]).transform;
		foreach (string n in names.Skip(1)) t = t.FindChild(n);
		return t;
	}

	public static int Count(string prefix) { return events.Count(e => e.StartsWith(prefix)); }

	/// <summary>
	/// Only direct children of AISpawner named like "prefab(Clone)" are matched.
	/// </summary>
	public static List<BipedMovement> Actors(string prefab)
	{
		return Find("AISpawner").transform.Cast<Transform>().Where(t => t.name == prefab + "(Clone)")
			.Select(t => t.GetComponent<BipedMovement>()).ToList();
	}
}
