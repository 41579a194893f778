// Part of the engine stand-in: the scene and the frame loop that Unity's player runs, in Unity's order:
// Start, FixedUpdate (0.02 s steps, with the trigger tests), Update, coroutines, LateUpdate, the
// cameras' render messages, OnGUI, then destruction and level loads. Host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class Engine
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		/// <summary>
		/// The step is fixed here. In Unity the fixed timestep is a setting, Time.fixedDeltaTime,
		/// which is 0.02 s by default.
		/// </summary>
		internal const float FixedStep = 0.02f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static readonly List<string> levelOrder = new List<string>();

		internal static bool buildingTemplate;
		internal static double time, unscaledTime, fixedTime;
		internal static int frameCount, fixedStepCount;
		/// <summary>
		/// Every frame lasts exactly 1/60 s of game time here, while Unity measures the real time
		/// between frames. So at time scale 1 a fixed step runs in five frames of every six: none
		/// in frame 1, then one in each of frames 2 to 6.
		/// </summary>
		internal static float frameTime = 1f / 60f, deltaTime, timeScale = 1f;
		internal static bool inFixedStep, quitRequested;
		static double fixedAccumulator;
		internal static string pendingLevel;
		internal static string loadedLevelName = "";
		internal static int loadedLevel;

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static GameObject[] SceneObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

		internal static Type FindType(string name)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.gameObject.activeInHierarchy; }

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isTemplate || !(c is MonoBehaviour mb)) return;
			scripts.Add(mb);
			if (c.gameObject.activeInHierarchy) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Invoke(mb, "Awake", null);
			}
			if (mb.enabled && Live(mb)) Messages.Invoke(mb, "OnEnable", null);
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (!child.gameObject.activeSelf) continue;
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
			}
		}

		// Awake and OnEnable for what has just become active, OnDisable and the end of its coroutines
		// for what has just become inactive.
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isTemplate || go.destroyed || go.activeInHierarchy == wasActive) return;
			bool nowActive = !wasActive;
			foreach (GameObject g in Subtree(go).ToArray())
			{
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (nowActive) Awaken(mb);
					else
					{
						mb.StopAllCoroutines();
						if (mb.enabled) Messages.Invoke(mb, "OnDisable", null);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is NavMeshAgent agent) agent.EnabledChanged();
			if (b is MonoBehaviour mb && mb.awoken && Live(mb))
			{
				Messages.Invoke(mb, mb.enabled ? "OnEnable" : "OnDisable", null);
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.destroyed)
					{
						if (active && mb.enabled && mb.awoken) Messages.Invoke(mb, "OnDisable", null);
						if (mb.awoken) Messages.Invoke(mb, "OnDestroy", null);
					}
				}
				Transform parent = go.transform.parent;
				if (parent != null) parent.children.Remove(go.transform);
				foreach (Component c in go.components) Forget(c);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && Live(mb)) Messages.Invoke(mb, "OnDisable", null);
					Messages.Invoke(mb, "OnDestroy", null);
				}
				c.gameObject.components.Remove(c);
				Forget(c);
			}
			else obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				scripts.Remove(mb);
			}
		}

		// Instantiate: the copy of the tree is made first, then its fields are copied, then it wakes.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(source, map, pairs);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			foreach (var pair in pairs) Serialization.CopyFields(pair.Key, pair.Value, map);
			if (!copy.isTemplate)
			{
				foreach (var pair in pairs)
				{
					if (pair.Value is MonoBehaviour mb) scripts.Add(mb);
				}
				foreach (GameObject g in Subtree(copy).ToArray())
				{
					if (!copy.activeInHierarchy) break;
					foreach (Component c in g.components.ToArray())
					{
						if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) Awaken(mb);
					}
				}
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf) copy.SetActive(false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map, pairs);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in scripts.ToArray())
			{
				if (mb.started && mb.enabled && Live(mb)) Messages.Invoke(mb, message, null);
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in scripts.ToArray())
				{
					if (mb.started || !mb.awoken || !mb.enabled || !Live(mb)) continue;
					mb.started = any = true;
					Messages.Invoke(mb, "Start", null, out object result);
					if (result is IEnumerator routine) mb.StartCoroutine(routine, null);
				}
			}
		}

		static void Pump(Phase phase)
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool progressed = false;
				foreach (MonoBehaviour mb in scripts.ToArray())
				{
					foreach (Coroutine c in mb.coroutines.ToArray())
					{
						if (!c.Ready(phase)) continue;
						c.Advance();
						progressed = true;
					}
				}
				if (!progressed) return;
			}
		}

		internal static void Frame()
		{
			frameCount++;
			deltaTime = frameTime * timeScale;
			time += deltaTime;
			unscaledTime += frameTime;
			Input.BeginFrame();
			Graphics.drawn.Clear();
			GL.lines.Clear();
			RunStarts();
			fixedAccumulator += deltaTime;
			while (fixedAccumulator >= FixedStep - 1e-7)
			{
				fixedAccumulator -= FixedStep;
				fixedTime += FixedStep;
				fixedStepCount++;
				inFixedStep = true;
				Call("FixedUpdate");
				Physics.Step();
				Pump(Phase.Fixed);
				inFixedStep = false;
			}
			RunStarts();
			Call("Update");
			Pump(Phase.Update);
			NavMeshAgent.Step();
			Animation.Step();
			AudioSource.Step();
			Call("LateUpdate");
			Camera.Render();
			GUI.BeginPass();
			// OnGUI runs once per frame here. Unity calls it several times a frame, once for each
			// GUI event, such as Layout and Repaint.
			Call("OnGUI");
			GUI.EndPass();
			Pump(Phase.EndOfFrame);
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (var entry in destroyQueue.ToArray())
			{
				if (entry.Value > time + 1e-7) continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
		}

		// Everything not kept by DontDestroyOnLoad goes, then the level's builder makes the new scene.
		internal static void LoadLevel(string name)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
			}
			loadedLevelName = name;
			loadedLevel = levelOrder.IndexOf(name);
			if (levels.TryGetValue(name, out Action build)) build();
			else Debug.Log("Level '" + name + "' is not registered by the host: an empty scene.");
			foreach (MonoBehaviour mb in scripts.ToArray())
			{
				if (mb.awoken && Live(mb)) Messages.Invoke(mb, "OnLevelWasLoaded", loadedLevel);
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			scripts.Clear();
			destroyQueue.Clear();
			levels.Clear();
			levelOrder.Clear();
			time = unscaledTime = fixedTime = fixedAccumulator = 0;
			frameCount = fixedStepCount = 0;
			deltaTime = 0;
			timeScale = 1f;
			inFixedStep = quitRequested = false;
			pendingLevel = null;
			loadedLevelName = "";
			loadedLevel = 0;
			Input.Reset();
			Screen.Reset();
			GUI.Reset();
			PlayerPrefs.DeleteAll();
			Shader.Reset();
			AudioListener.Reset();
			Resources.Reset();
			NavMesh.Reset();
		}
	}
}
