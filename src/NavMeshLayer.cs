/// <summary>
/// The navmesh layers of the game's scenes, after the three built-in ones (Default, Not Walkable, Jump).
/// </summary>
public enum NavMeshLayer {
	Conditional = 3
}
