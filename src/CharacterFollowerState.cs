/// <summary>
/// What a CharacterFollower is doing: standing by, closing in on its target, or stepping out of its way.
/// </summary>
public enum CharacterFollowerState {
	Idling,
	Following,
	Avoiding
}
