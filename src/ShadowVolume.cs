/*
 * Adds no members; it only requires a MeshFilter and MeshRenderer and runs in edit mode.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class ShadowVolume : AbstractShadowVolume {
	
}
