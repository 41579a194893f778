// Stand-in for the developer console add-on: the console on "_Console". "~" opens and closes it; while it
// is open the typed characters (Input.inputString) make a line, shown at the top of the screen, that Return
// runs. A first word that is an alias's name becomes its value; then "Object.Component.Method arg..." finds
// the object by name, its component by type name, and calls that public method with the words after it
// as string arguments. A part that it cannot find is logged.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class DeveloperConsole : MonoBehaviour
{
	public List<DeveloperConsoleAlias> aliasList = new List<DeveloperConsoleAlias>();

	bool open;
	string line = "";

	void Update()
	{
		foreach (char c in Input.inputString)
		{
			if (c == '~')
			{
				open = !open;
				line = "";
			}
			else if (!open) continue;
			else if (c == '\b')
			{
				if (line.Length > 0) line = line.Substring(0, line.Length - 1);
			}
			else if (c == '\n' || c == '\r')
			{
				Run(line);
				line = "";
			}
			else line += c;
		}
	}

	void OnGUI()
	{
		if (open) GUILayout.Label("> " + line);
	}

	static List<string> Words(string text)
	{
		return new List<string>(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
	}

	public void Run(string command)
	{
		List<string> words = Words(command);
		if (words.Count == 0) return;
		foreach (DeveloperConsoleAlias alias in aliasList)
		{
			if (alias.aliasName != words[0]) continue;
			words.RemoveAt(0);
			words.InsertRange(0, Words(alias.aliasValue));
			break;
		}
		string path = words[0];
		int last = path.LastIndexOf('.');
		int middle = last > 0 ? path.LastIndexOf('.', last - 1) : -1;
		if (middle <= 0)
		{
			Debug.Log("Console: '" + path + "' is not Object.Component.Method");
			return;
		}
		string objectName = path.Substring(0, middle), componentName = path.Substring(middle + 1, last - middle - 1), methodName = path.Substring(last + 1);
		GameObject target = GameObject.Find(objectName);
		if (target == null)
		{
			Debug.Log("Console: no object '" + objectName + "'");
			return;
		}
		Component component = target.GetComponent(componentName);
		if (component == null)
		{
			Debug.Log("Console: no component '" + componentName + "' on '" + objectName + "'");
			return;
		}
		string[] args = words.GetRange(1, words.Count - 1).ToArray();
		Type[] types = new Type[args.Length];
		for (int i = 0; i < types.Length; i++) types[i] = typeof(string);
		MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, null, types, null);
		if (method == null)
		{
			Debug.Log("Console: no method '" + methodName + "' of " + componentName + " taking " + args.Length + " argument(s)");
			return;
		}
		method.Invoke(component, args);
	}
}
