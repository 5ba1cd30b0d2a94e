// The example host: registers the levels and prefabs, loads level 0, then reads the key script from
// standard input, one stretch a line ("N [KEY ...]": hold those keys for N frames; a KEY is a
// KeyCode name or a gamepad axis "axisN=value"), runs the frames and prints each engine event as
// "frame event". When the input ends it prints the player's position.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		EngineHost.hook = e => Console.WriteLine(Time.frameCount + " " + e);
		UnityEngine.Random.seed = 1;
		Levels.Register();
		EngineHost.LoadLevel(0);
		string line;
		while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			var keys = new List<KeyCode>();
			var axes = new Dictionary<int, float>();
			foreach (string word in words[1..])
			{
				if (word.StartsWith("axis"))
				{
					string[] pair = word.Substring(4).Split('=');
					axes[int.Parse(pair[0])] = float.Parse(pair[1], CultureInfo.InvariantCulture);
				}
				else keys.Add(Enum.Parse<KeyCode>(word));
			}
			Input.Feed(keys, axes);
			for (int i = int.Parse(words[0]); i > 0 && !EngineHost.quitRequested; i--) EngineHost.Step();
		}
		GameObject player = GameObject.Find("player");
		if (player != null) Console.WriteLine(Time.frameCount + " player " + player.transform.position);
		return 0;
	}
}
