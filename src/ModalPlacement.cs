/// <summary>
/// Which side of its object a Modal shows on.
/// </summary>
public enum ModalPlacement {
	Above,
	Below,
	Right,
	Left
}
