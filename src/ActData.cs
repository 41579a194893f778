using System;

/// <summary>
/// One act of the game: its key prefix, its menu label and its scenes.
/// </summary>
[Serializable]
public class ActData {
	public string actName;
	public string verboseActName;
	public string firstSceneName;
	public bool showInitialTitles;
	public string overworldSceneName;
	public string underworldSceneName;
	public string endingSceneName;
}
