/// <summary>
/// What a CharacterEventResponse does to its character when its event fires; each Clear undoes the one
/// before it.
/// </summary>
public enum CharacterEventResponseType {
	MoveTo,
	LookAt,
	Follow,
	WalkOnly,
	ClearMove,
	ClearLook,
	ClearFollow,
	ClearWalkOnly
}
