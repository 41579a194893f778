/// <summary>
/// Which kind of material property a RendererDriver reads and writes.
/// </summary>
public enum RendererDriverPropertyType {
	Float,
	Vector,
	Color
}
