// Stand-in for the Unity engine: keys and a stand-in gamepad, fed by the host each frame, and the
// axes and buttons named in the project's input settings (ProjectSettings/InputManager.asset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		static Dictionary<int, float> axes = new Dictionary<int, float>();
		static Dictionary<string, string[]> settings;

		// The host's keys and gamepad for the coming frame: held keys and buttons, numbered axis values.
		public static void Feed(IEnumerable<KeyCode> keys, IDictionary<int, float> gamepadAxes)
		{
			held = new HashSet<KeyCode>(keys);
			axes = new Dictionary<int, float>(gamepadAxes);
		}

		internal static void EndFrame() { heldBefore = new HashSet<KeyCode>(held); }

		public static bool anyKey { get { return held.Count > 0; } }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }

		public static float GetAxis(string axisName) { return Value(axisName); }
		public static float GetAxisRaw(string axisName) { return Value(axisName); }
		public static bool GetButton(string buttonName) { return Value(buttonName) != 0; }

		public static bool GetButtonDown(string buttonName)
		{
			string[] s = Setting(buttonName);
			return s[0] == "button" && GetKeyDown(Key(s[1]));
		}

		// A line of the settings: name, kind, then for "keys" the negative keys, "|" and the
		// positive keys; for "axis" the gamepad's axis number; for "button" the gamepad's button.
		static string[] Setting(string name)
		{
			if (settings == null)
			{
				string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.asset");
				settings = File.ReadAllLines(path)
					.Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
					.Where(w => w.Length > 1 && !w[0].StartsWith("#"))
					.ToDictionary(w => w[0], w => w.Skip(1).ToArray());
			}
			string[] setting;
			if (!settings.TryGetValue(name, out setting)) throw new ArgumentException("Input " + name + " is not set up");
			return setting;
		}

		static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }

		static float Value(string name)
		{
			string[] s = Setting(name);
			switch (s[0])
			{
				case "axis":
					float v;
					return axes.TryGetValue(int.Parse(s[1]), out v) ? v : 0;
				case "button":
					return GetKey(Key(s[1])) ? 1 : 0;
				default:
					int bar = Array.IndexOf(s, "|");
					bool negative = s.Skip(1).Take(bar - 1).Any(k => GetKey(Key(k)));
					bool positive = s.Skip(bar + 1).Any(k => GetKey(Key(k)));
					return (positive ? 1 : 0) - (negative ? 1 : 0);
			}
		}
	}
}
