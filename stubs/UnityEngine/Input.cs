// Stand-in for UnityEngine.Input (Unity 4 API): keys, mouse and typed text as the host sets them
// (Host.Press, Host.Release, Host.MoveMouse, Host.Type). A press or release counts for the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> releasedAt = new Dictionary<KeyCode, int>();
		static Vector3 mouse, lastFrameMouse, mouseDelta;
		static string typed = "", typedThisFrame = "";

		internal static void Set(KeyCode key, bool down)
		{
			if (down == held.Contains(key)) return;
			if (down) held.Add(key);
			else held.Remove(key);
			(down ? pressedAt : releasedAt)[key] = Engine.frameCount + 1;
		}

		internal static void SetMouse(Vector3 position) { mouse = position; }

		internal static void Type(string text) { typed += text; }

		internal static void BeginFrame()
		{
			mouseDelta = mouse - lastFrameMouse;
			lastFrameMouse = mouse;
			typedThisFrame = typed;
			typed = "";
		}

		internal static void Reset()
		{
			held.Clear();
			pressedAt.Clear();
			releasedAt.Clear();
			mouse = lastFrameMouse = mouseDelta = Vector3.zero;
			typed = typedThisFrame = "";
		}

		static bool At(Dictionary<KeyCode, int> frames, KeyCode key)
		{
			return frames.TryGetValue(key, out int frame) && frame == Engine.frameCount;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return At(pressedAt, key); }
		public static bool GetKeyUp(KeyCode key) { return At(releasedAt, key); }

		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		// Unity's key names: "a", "1", "space", "return", "escape", "+", "-", "=", "`".
		internal static KeyCode KeyFromName(string name)
		{
			switch (name)
			{
				case "space": return KeyCode.Space;
				// "enter" gives the main Return key here; in Unity it names the keypad's Enter
				// key.
				case "return": case "enter": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "+": return KeyCode.Plus;
				case "-": return KeyCode.Minus;
				case "=": return KeyCode.Equals;
				case "_": return KeyCode.Underscore;
				case "`": return KeyCode.BackQuote;
				case "[+]": return KeyCode.KeypadPlus;
				case "[-]": return KeyCode.KeypadMinus;
			}
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			// Unity's names "up", "down", "left", "right" and "mouse 0" fail this parse and throw
			// here, though Unity accepts them.
			if (Enum.TryParse(name, true, out KeyCode key)) return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// Pixels from the bottom left of the screen.
		public static Vector3 mousePosition { get { return mouse; } }

		public static string inputString { get { return typedThisFrame; } }

		// "Mouse X" and "Mouse Y": the mouse's movement since the last frame, a tenth of a pixel a unit.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return mouseDelta.x * 0.1f;
			if (axisName == "Mouse Y") return mouseDelta.y * 0.1f;
			// Other axis names, even Unity's default "Horizontal" and "Vertical", give 0 here;
			// Unity reads axes from its input manager and throws for undefined ones.
			return 0f;
		}
	}
}
