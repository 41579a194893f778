// Part of the engine stand-in: what Unity's serializer does to a script's fields. A new script's public
// lists and arrays start empty, its [Serializable] class fields constructed and its strings empty, as
// for scene objects; Instantiate copies the serialized fields of a whole object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static IEnumerable<FieldInfo> Fields(Type type, Type stopAt)
		{
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags)) yield return f;
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			return f.IsPublic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false);
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static void InitializeFields(object target) { InitializeFields(target, typeof(MonoBehaviour), 0); }

		static void InitializeFields(object target, Type stopAt, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(target.GetType(), stopAt))
			{
				if (!IsSerialized(f) || f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
				else if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object value = Activator.CreateInstance(t);
					InitializeFields(value, typeof(object), depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		// Copies a script's serialized fields, or all the fields of an engine component, mapping
		// references into the copied tree.
		internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool script = from is MonoBehaviour;
			foreach (FieldInfo f in Fields(from.GetType(), script ? typeof(MonoBehaviour) : typeof(Behaviour)))
			{
				if (f.DeclaringType == typeof(Component) || f.IsLiteral || f.IsInitOnly) continue;
				if (script && !(IsSerialized(f) && Serializable(f.FieldType))) continue;
				f.SetValue(to, Copy(f.GetValue(from), map, script));
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine") || IsSerializableClass(t);
		}

		// A script's values are copied as Unity's serializer does; an engine component's own state
		// objects are copied field by field.
		static object Copy(object value, Dictionary<Object, Object> map, bool script)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, script), i);
				return copy;
			}
			if (IsList(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(Copy(item, map, script));
				return copy;
			}
			if (script ? IsSerializableClass(t) : t.Namespace == "UnityEngine")
			{
				object copy = script && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in Fields(t, typeof(object)))
				{
					if (!script || (IsSerialized(f) && Serializable(f.FieldType))) f.SetValue(copy, Copy(f.GetValue(value), map, script));
				}
				return copy;
			}
			return value;
		}
	}
}
