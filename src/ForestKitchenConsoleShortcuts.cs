/*
 * Registers a "Hypnotize" console alias in Awake on the same object's DeveloperConsole; Hypnotize
 * raises the "hypnotize" event that ForestKitchenHypnosis listens for.
 */
using UnityEngine;

public class ForestKitchenConsoleShortcuts : MonoBehaviour
{
	DeveloperConsole console;

	public void Awake()
	{
		console = GetComponent<DeveloperConsole>();
		AddAlias("Hypnotize", "_Console.ForestKitchenConsoleShortcuts.Hypnotize");	
	}
	
	void AddAlias(string aliasName, string aliasValue)
	{
		var alias = new DeveloperConsoleAlias();
		alias.aliasName = aliasName;
		alias.aliasValue = aliasValue;
		console.aliasList.Add(alias);
	}
	
	public void Hypnotize()
	{
		EventManager.TriggerEvent("hypnotize");
	}
}
