/// <summary>
/// When a Primitive draws: before the camera renders the scene, or after it.
/// </summary>
public enum RenderPass {
	PreRender,
	PostRender
}
