// Stand-in for UnityEngine.GameObject (Unity 4 API): a named object in the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		internal bool isTemplate;
		bool active = true;
		Transform ownTransform;

		/// <summary>
		/// Any string is accepted here, while Unity throws when the tag is not defined in its tag
		/// manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isTemplate = Engine.buildingTemplate;
			ownTransform = new Transform();
			ownTransform.gameObject = this;
			this.components.Add(ownTransform);
			if (!isTemplate) Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (isTemplate || destroyed) return false;
				for (Transform t = ownTransform; t != null; t = t.parent)
				{
					if (!t.gameObject.active) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool before = activeInHierarchy;
			active = value;
			Engine.ActiveChanged(this, before);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in req.types)
				{
					if (GetComponent(needed) == null) AddComponent(needed);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			if (c is MonoBehaviour) Serialization.InitializeFields(c);
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

		// Null for a type name that names no type, as for one that the object lacks.
		public Component GetComponent(string type)
		{
			Type t = Engine.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			Component[] result = (Component[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(ownTransform, type, includeInactive, found);
			Component[] result = (Component[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return (T[])GetComponentsInChildren(typeof(T), false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return (T[])GetComponentsInChildren(typeof(T), includeInactive);
		}

		static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !t.gameObject.active) return;
			foreach (Component c in t.gameObject.components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			foreach (Transform child in t.children) Collect(child, type, includeInactive, found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Reaches every script of the object, disabled ones too, as in Unity.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) received |= Messages.Invoke(c, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Unity 4's shortcut properties.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		// Finds an active object by name, or by path: "/Root/Child" from a root, "A/B" anywhere.
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == parts[i];
				}
				if (match && (!fromRoot || t.parent == null)) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag. Unity throws for such a tag in both.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}
	}
}
