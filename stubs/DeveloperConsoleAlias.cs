// Stand-in for the developer console add-on's alias: a short name that the console replaces by its value,
// the first word of a command line.
using System;

[Serializable]
public class DeveloperConsoleAlias
{
	public string aliasName;
	public string aliasValue;
}
