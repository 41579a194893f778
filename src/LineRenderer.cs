/*
 * Line is a Primitive that passes drawing on to OnDrawLines and decides visibility from a box. The
 * box is spanned by the object's position and GetMinPoint and GetMaxPoint transformed to world
 * space, and it is tested against the camera frustum planes. LineLight copies a light's range,
 * color, intensity and position into its renderer's material each frame, falling back to the
 * global light.
 */
using UnityEngine;

public class Line : Primitive {
	public virtual void OnDrawLines() {
		
	}

	public override void OnDrawPrimitive() {
		OnDrawLines();
	}

	public virtual Vector3 GetMinPoint() {
		return Camera.main.transform.position;
	}

	public virtual Vector3 GetMaxPoint() {
		return Camera.main.transform.position;
	}

	public override bool isVisible( Plane[] planes ) {
		Vector3 minPoint = transform.TransformPoint( GetMinPoint() );
		Vector3 maxPoint = transform.TransformPoint( GetMaxPoint() );

		// The box starts at the object's world position, so that position is always inside it,
		// even when both corner points lie on one side.
		Bounds bounds = new Bounds( transform.position, Vector3.zero );
		bounds.Encapsulate( minPoint );
		bounds.Encapsulate( maxPoint );

		if ( GeometryUtility.TestPlanesAABB( planes, bounds ) ) {
			return true;
		}

		return false;
	}
}

public class LineLight : MonoBehaviour {
	public Light primaryLight;

	public void LateUpdate() {
		Light light;

		Material material = this.renderer.material;

		if ( primaryLight != null ) {
			light = primaryLight;
		} else {
			// With no light assigned, LineLightGlobal.main must exist and have a light, or this
			// line fails.
			light = LineLightGlobal.main.primaryLight;
		}

		if ( light.enabled && light.gameObject.activeInHierarchy ) {
			material.SetFloat( "_LightRange", light.range );
			material.SetColor( "_LightColor", light.color );
			material.SetFloat( "_LightIntensity", light.intensity );
			material.SetVector( "_LightPosition", light.transform.position );
		} else {
			// An off or inactive light sets intensity to zero, so the previous light values stop
			// having effect.
			material.SetFloat( "_LightIntensity", 0 );
		}
	}
}
