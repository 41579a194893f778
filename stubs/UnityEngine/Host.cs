// The host API of the engine stand-in: what Unity's player does around the game's scripts, for the
// start program (example/) and the tests. Register level builders, load a level, step frames or run
// for some seconds, set the input, click a GUI button by its text, read what the screen shows and the
// log, and start afresh.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Errors = new List<string>();

		// Called with each log line as it comes (the start program prints them).
		public static Action<string> OnLog;

		// Seconds of game time a frame (at a time scale of 1).
		public static float FrameTime
		{
			get { return Engine.frameTime; }
			set { Engine.frameTime = value; }
		}

		public static bool QuitRequested { get { return Engine.quitRequested; } }

		internal static void AddLog(string line, bool error)
		{
			Log.Add(line);
			if (error) Errors.Add(line);
			OnLog?.Invoke(line);
		}

		// Removes every object and the registered levels, and sets time, input, screen and prefs back.
		public static void Reset()
		{
			Engine.Reset();
			Log.Clear();
			Errors.Clear();
			OnLog = null;
			FrameTime = 1f / 60f;
		}

		// The builder makes the level's objects, as its scene file would; levels are numbered in the
		// order they are registered.
		public static void RegisterLevel(string name, Action build)
		{
			if (!Engine.levels.ContainsKey(name)) Engine.levelOrder.Add(name);
			Engine.levels[name] = build;
		}

		// Loads a level at once, as the player loads the first one.
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !Engine.quitRequested; i++) Engine.Frame();
		}

		// Runs frames until that much game time has passed (or the game quits).
		public static void Run(float seconds)
		{
			double end = Engine.time + seconds - 1e-6;
			while (Engine.time < end && !Engine.quitRequested) Engine.Frame();
		}

		// Runs frames until the condition holds; false if it did not within the time.
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			double end = Engine.time + maxSeconds;
			while (!condition())
			{
				if (Engine.time >= end || Engine.quitRequested) return false;
				Engine.Frame();
			}
			return true;
		}

		public static void Press(KeyCode key) { Input.Set(key, true); }
		public static void Release(KeyCode key) { Input.Set(key, false); }

		// Presses the key for one frame.
		public static void Tap(KeyCode key)
		{
			Press(key);
			Step();
			Release(key);
		}

		public static KeyCode KeyFromName(string name) { return Input.KeyFromName(name); }

		// Pixels from the bottom left of the screen.
		public static void MoveMouse(float x, float y) { Input.SetMouse(new Vector3(x, y, 0)); }
		public static void MouseDown(int button = 0) { Press(KeyCode.Mouse0 + button); }
		public static void MouseUp(int button = 0) { Release(KeyCode.Mouse0 + button); }

		public static void Type(string text) { Input.Type(text); }

		public static void SetScreen(int width, int height) { Screen.SetResolution(width, height, false); }

		// The button with that text returns true in the next OnGUI pass.
		public static void Click(string text) { GUI.clicks.Add(text); }

		// What the last OnGUI pass drew: ("label" | "button" | "texture", text, GUI.color).
		public static IReadOnlyList<(string kind, string text, Color color)> Drawn { get { return GUI.shown; } }

		// The text on screen: each shown GUIText and TextMesh, then the GUI labels and buttons.
		public static List<string> ScreenText()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in Engine.SceneObjects().Where(o => o.activeInHierarchy))
			{
				GUIText guiText = go.GetComponent<GUIText>();
				if (guiText != null && guiText.enabled && !string.IsNullOrEmpty(guiText.text)) lines.Add(guiText.text);
				TextMesh mesh = go.GetComponent<TextMesh>();
				Renderer r = go.GetComponent<Renderer>();
				if (mesh != null && (r == null || r.enabled) && !string.IsNullOrEmpty(mesh.text)) lines.Add(mesh.text);
			}
			foreach (var item in GUI.shown)
			{
				if (item.kind == "button") lines.Add("[" + item.text + "]");
				else if (item.kind == "label" && item.text != "") lines.Add(item.text);
			}
			return lines;
		}

		// What a scene's builder gets from Unity's editor: a state of an Animation with its clip's length
		// (it starts stopped, at weight 0), a clip or text file as imported, a material's shader tag.
		public static AnimationState AddAnimationState(Animation animation, string name, float length)
		{
			return animation.AddState(name, length);
		}

		public static AudioClip CreateAudioClip(string name, float length = 1f)
		{
			return new AudioClip { name = name, length = length };
		}

		public static TextAsset CreateTextAsset(string name, string text)
		{
			return new TextAsset { name = name, text = text };
		}

		public static void SetMaterialTag(Material material, string tag, string value) { material.tags[tag] = value; }

		// What the baked navigation mesh would say: a point inside the area is off it, so
		// NavMeshAgent.SetDestination to it fails.
		public static void SetUnwalkable(Bounds area) { NavMesh.unwalkable.Add(area); }

		// The Graphics.DrawMesh calls of the current frame: the mesh, its matrix and the property block's floats.
		public static IReadOnlyList<(Mesh mesh, Matrix4x4 matrix, Dictionary<string, float> floats)> MeshDraws { get { return Graphics.drawn; } }

		// The GL.LINES batches of the current frame: the colour last set and the vertex count.
		public static IReadOnlyList<(Color color, int vertices)> LineDraws { get { return GL.lines; } }

		// The shader globals as last set (0 when never set).
		public static float GlobalFloat(string name) { return Shader.Global(name).x; }
		public static Vector4 GlobalVector(string name) { return Shader.Global(name); }
		public static Color GlobalColor(string name) { return Shader.Global(name); }
	}
}
