using UnityEngine;

using System.Collections.Generic;

public class PrimitiveManager : MonoBehaviour {
	public static List<Primitive> primitives = new List<Primitive>();

	public int mask = -1;

	public bool clearDepth = true;
	public bool clearColor = true;
	protected Plane[] planes = new Plane[0]; // Empty array cuts down on null-checks

	public void Update() {
		// Set every frame so nothing else turns Unity's clear back on.
		this.camera.clearFlags = CameraClearFlags.Nothing; // We have to clear ourselves because Unity clears the main buffer before rendering anything.
	}
	
	public void OnPreRender() {
		
		GL.Clear(this.clearDepth, this.clearColor, this.camera.backgroundColor); // Also make sure we only clear what we intended to clear.

		planes = GeometryUtility.CalculateFrustumPlanes(camera); // Planes need to be recalculated every frame

		foreach ( Primitive primitive in primitives ) {
			// The default mask of -1 matches every primitive; a primitive mask of 0 is never
			// drawn.
			if (primitive.gameObject.activeInHierarchy && primitive.renderer.enabled && (primitive.mask & mask) != 0) {
				primitive.Render(RenderPass.PreRender, planes);
			}
		}
	}
	
	public void OnPostRender() {
		foreach (Primitive primitive in primitives) {
			// Reuses the planes from OnPreRender for the same frame.
			if (primitive.gameObject.activeInHierarchy && primitive.renderer.enabled && (primitive.mask & mask) != 0) {
				primitive.Render(RenderPass.PostRender, planes);
			}
		}
	}
}
