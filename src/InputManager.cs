using UnityEngine;

/// <summary>
/// Tracks the left mouse button each frame so that every script reads the same click, and lets a
/// script that used a click consume it. Comes with the first scene and is kept across scene loads.
/// </summary>
public class InputManager : MonoBehaviour {
	public static InputManager main;

	public MouseState CurrentMouseState = new MouseState();

	void Awake() {
		// A second copy arriving with a newly loaded scene destroys itself, like GlobalPersistentState.
		if ( main != null && main != this ) {
			Destroy( this.gameObject );
			return;
		}
		main = this;
		DontDestroyOnLoad( this.gameObject );
	}

	void Update() {
		CurrentMouseState.justClicked = Input.GetMouseButtonDown( 0 );
		CurrentMouseState.justReleased = Input.GetMouseButtonUp( 0 );
		CurrentMouseState.down = Input.GetMouseButton( 0 );
	}

	/// <summary>
	/// Later readers this frame see no click and no release.
	/// </summary>
	public void UnClickMouse() {
		CurrentMouseState.justClicked = false;
		CurrentMouseState.justReleased = false;
	}
}
