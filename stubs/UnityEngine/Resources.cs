// Stand-in for UnityEngine.Resources (Unity 4 API): loads what lies under src/Resources/ (copied by the
// build to <output>/Resources/). What is loaded is cached by path and type.
// - TextAsset: the text of <path>.xml, .txt or .bytes.
// - GameObject: <path>.prefab, a JSON tree built as a template (not in the scene, not awake) for
//   Instantiate to copy. Every key is optional; position, rotation (Euler angles) and scale are local:
//     { "name": "Modal", "tag": "Untagged", "layer": 0, "active": true,
//       "position": [0, 0, 0], "rotation": [0, 90, 0], "scale": [1, 1, 1],
//       "components": [ { "type": "ActionModal", "enabled": true,
//         "fields": { "speed": 2.5, "label": "Go", "placement": "Above", "offset": [0, 1, 0], "ids": [1, 2],
//                     "arrow": { "ref": "Box/Arrow" }, "click": { "resource": "Sounds/Click" } } } ],
//       "children": [ { "name": "Box", "children": [ { "name": "Arrow" } ] } ] }
//   A field value is a number, string, bool, enum name, null, an array for a list or an array, the
//   constructor's numbers for a vector, colour, quaternion or rect, an object of fields for a
//   [Serializable] class; {"ref": path} is the prefab's object at that path from its root ("" for the
//   root) or its component of the field's type; {"resource": path} is Resources.Load of the field's type.
//   A public field of that name is set, else a settable property (a renderer's material).
// - AudioClip: a placeholder 1 s long, or as long as the seconds written in <path>.clip.
// - Anything else (Texture2D, Material, Font...): a blank placeholder named after the file.
// A TextAsset or GameObject whose file is missing gives null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".bytes" };
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

		static string FilePath(string path, string extension)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
			return File.Exists(file) ? file : null;
		}

		static string TextFile(string path)
		{
			return textExtensions.Select(e => FilePath(path, e)).FirstOrDefault(f => f != null);
		}

		// Any asset at that path: its text, its prefab or its clip.
		public static Object Load(string path)
		{
			Type type = TextFile(path) != null ? typeof(TextAsset) : FilePath(path, ".prefab") != null ? typeof(GameObject)
				: FilePath(path, ".clip") != null ? typeof(AudioClip) : null;
			return type == null ? null : Load(path, type);
		}

		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object)) return Load(path);
			if (cache.TryGetValue((path, type), out Object cached) && cached != null) return cached;
			Object asset = Create(path, type);
			if (asset != null) cache[(path, type)] = asset;
			return asset;
		}

		internal static void Reset() { cache.Clear(); }

		static Object Create(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset))
			{
				string file = TextFile(path);
				return file == null ? null : new TextAsset { name = name, text = File.ReadAllText(file) };
			}
			if (type == typeof(GameObject))
			{
				string file = FilePath(path, ".prefab");
				return file == null ? null : BuildPrefab(file, name);
			}
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
			Object placeholder = Placeholder(type);
			if (placeholder == null) return null;
			placeholder.name = name;
			if (placeholder is AudioClip clip)
			{
				string file = FilePath(path, ".clip");
				clip.length = file == null ? 1f : float.Parse(File.ReadAllText(file).Trim(), CultureInfo.InvariantCulture);
			}
			return placeholder;
		}

		// A new blank object of the type, by its simplest constructor.
		static Object Placeholder(Type type)
		{
			ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
			if (ctor == null) return null;
			object[] args = ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
			try
			{
				return (Object)ctor.Invoke(args);
			}
			catch (TargetInvocationException)
			{
				return null;
			}
		}

		static GameObject BuildPrefab(string file, string name)
		{
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options);
			var fields = new List<(object, JsonElement)>();
			bool wasBuilding = Engine.buildingTemplate;
			Engine.buildingTemplate = true;
			try
			{
				GameObject root = BuildObject(doc.RootElement, null, name, fields);
				foreach (var (target, values) in fields) SetFields(target, values, root, file);
				return root;
			}
			finally
			{
				Engine.buildingTemplate = wasBuilding;
			}
		}

		static GameObject BuildObject(JsonElement e, Transform parent, string defaultName, List<(object, JsonElement)> fields)
		{
			GameObject go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName);
			if (parent != null) go.transform.SetParent(parent, false);
			if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
			if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
			if (e.TryGetProperty("position", out JsonElement pos)) go.transform.localPosition = (Vector3)Value(pos, typeof(Vector3), null, null);
			if (e.TryGetProperty("rotation", out JsonElement rot)) go.transform.localRotation = Quaternion.Euler((Vector3)Value(rot, typeof(Vector3), null, null));
			if (e.TryGetProperty("scale", out JsonElement scale)) go.transform.localScale = (Vector3)Value(scale, typeof(Vector3), null, null);
			var listed = new List<Component> { go.transform };
			if (e.TryGetProperty("components", out JsonElement components))
			{
				foreach (JsonElement c in components.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type type = Engine.FindType(typeName) ?? throw new FormatException("Prefab " + go.name + ": no component type " + typeName);
					// One that RequireComponent has already added is taken for it.
					Component component = go.components.FirstOrDefault(x => x.GetType() == type && !listed.Contains(x)) ?? go.AddComponent(type);
					listed.Add(component);
					if (c.TryGetProperty("enabled", out JsonElement enabled) && component is Behaviour b) b.enabled = enabled.GetBoolean();
					if (c.TryGetProperty("fields", out JsonElement values)) fields.Add((component, values));
				}
			}
			if (e.TryGetProperty("children", out JsonElement children))
			{
				foreach (JsonElement child in children.EnumerateArray()) BuildObject(child, go.transform, "GameObject", fields);
			}
			if (e.TryGetProperty("active", out JsonElement active) && !active.GetBoolean()) go.SetActive(false);
			return go;
		}

		static void SetFields(object target, JsonElement values, GameObject root, string file)
		{
			Type type = target.GetType();
			foreach (JsonProperty p in values.EnumerateObject())
			{
				FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
				PropertyInfo prop = f == null ? type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
				if (f != null) f.SetValue(target, Value(p.Value, f.FieldType, root, file));
				else if (prop != null && prop.CanWrite) prop.SetValue(target, Value(p.Value, prop.PropertyType, root, file));
				else throw new FormatException(file + ": " + type.Name + " has no field " + p.Name);
			}
		}

		static object Value(JsonElement v, Type t, GameObject root, string file)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) return Reference(v, t, root, file);
			if (t.IsArray)
			{
				JsonElement[] items = v.EnumerateArray().ToArray();
				Array array = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Value(items[i], t.GetElementType(), root, file), i);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in v.EnumerateArray()) list.Add(Value(item, t.GetGenericArguments()[0], root, file));
				return list;
			}
			if (v.ValueKind == JsonValueKind.Array)
			{
				// A vector, colour, quaternion or rect: its constructor taking that many numbers.
				object[] numbers = v.EnumerateArray().Select(x => (object)x.GetSingle()).ToArray();
				ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == numbers.Length
					&& c.GetParameters().All(p => p.ParameterType == typeof(float)));
				if (ctor == null) throw new FormatException(file + ": " + t.Name + " is not made of " + numbers.Length + " numbers");
				return ctor.Invoke(numbers);
			}
			object value = Activator.CreateInstance(t);
			if (!t.IsValueType) Serialization.InitializeFields(value);
			SetFields(value, v, root, file);
			return value;
		}

		static Object Reference(JsonElement v, Type t, GameObject root, string file)
		{
			if (v.TryGetProperty("resource", out JsonElement resource)) return Load(resource.GetString(), t);
			string path = v.GetProperty("ref").GetString();
			Transform found = path == "" ? root.transform : root.transform.Find(path);
			if (found == null) throw new FormatException(file + ": no object " + path + " in the prefab");
			if (t.IsAssignableFrom(typeof(GameObject))) return found.gameObject;
			return found.GetComponent(t) ?? throw new FormatException(file + ": " + path + " has no " + t.Name);
		}
	}
}
