/// <summary>
/// The ambience a road plays on the overworld map.
/// </summary>
public enum OverworldBackgroundSound {
	BusyHighway,
	CountryRoad
}
