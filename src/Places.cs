using UnityEngine;

/// <summary>
/// Named spots of a scene: each is a root object placed in the scene under that name.
/// </summary>
public static class Places {
	public static Vector3 P( string name ) {
		GameObject place = GameObject.Find( "/" + name );
		if ( place == null )
			throw new System.Exception( "No place named '" + name + "' in the scene" );
		return place.transform.position;
	}
}
