using UnityEngine;

/// <summary>
/// The game's own pointer, shown while the InputManager's cursor state is GameCursor. It moves with the
/// mouse, casts a ray from the main camera and sends the object under it OnCursorEnter, OnCursorOver and
/// OnCursorExit, and for the left button OnCursorDown, OnCursorDrag while held, then OnCursorUp and, when
/// released over the same object, OnCursorUpAsButton; all from Update, before LateUpdate.
/// Outside screen space it keeps to the world point under it while the camera moves; in screen space
/// it keeps its place on the screen.
/// </summary>
public class Cursor : MonoBehaviour {
	public static Cursor main;

	/// <summary>
	/// The world point under the cursor.
	/// </summary>
	[HideInInspector]
	public Vector3 position;

	/// <summary>
	/// Viewport units: (0, 0) at the bottom left of the screen, (1, 1) at the top right.
	/// </summary>
	[HideInInspector]
	public Vector3 screenPosition;

	/// <summary>
	/// Set while a hand-made button is hovered: the cursor starts no click of its own.
	/// </summary>
	[HideInInspector]
	public bool clickOverride;

	protected int screenSpaceCount;
	protected bool disabled;
	protected bool havePosition;
	protected Vector3 lastMouse;
	protected GameObject over;
	protected GameObject pressed;

	public bool screenSpace {
		get {
			return screenSpaceCount > 0;
		}
	}

	public void Awake() {
		main = this;
	}

	public void Start() {
		EventManager.AddEventListener("disable-cursor", delegate() { disabled = true; });
		EventManager.AddEventListener("enable-cursor", delegate() { disabled = false; });

		lastMouse = Input.mousePosition;
		screenPosition = Camera.main.ScreenToViewportPoint(lastMouse);
	}

	/// <summary>
	/// Enter and Exit go in pairs: the cursor stays in screen space until every Enter has its Exit, and
	/// an Exit without an Enter does nothing.
	/// </summary>
	public void EnterScreenSpace() {
		screenSpaceCount++;
	}

	public void ExitScreenSpace() {
		if (screenSpaceCount > 0)
			screenSpaceCount--;
	}

	public void Update() {
		Vector3 mouse = Input.mousePosition;

		if (!screenSpace && havePosition)
			screenPosition = Camera.main.WorldToViewportPoint(position);

		screenPosition += Camera.main.ScreenToViewportPoint(mouse - lastMouse);
		screenPosition = new Vector3(Mathf.Clamp01(screenPosition.x), Mathf.Clamp01(screenPosition.y), 0f);
		lastMouse = mouse;

		// Its art is drawn in screen space where it points.
		transform.position = screenPosition;

		bool shown = !disabled && InputManager.main && InputManager.main.CurrentMouseState.CursorState == MouseCursorState.GameCursor;
		if (renderer)
			renderer.enabled = shown;

		GameObject next = null;
		RaycastHit hit;
		havePosition = false;

		if (shown && Physics.Raycast(Camera.main.ViewportPointToRay(screenPosition), out hit)) {
			position = hit.point;
			havePosition = true;
			next = hit.collider.gameObject;
		}

		if (next != over) {
			Send(over, "OnCursorExit");
			over = next;
			Send(over, "OnCursorEnter");
		}
		Send(over, "OnCursorOver");

		if (!shown)
			pressed = null;

		if (Input.GetMouseButtonDown(0) && !clickOverride && over) {
			pressed = over;
			Send(pressed, "OnCursorDown");
		}

		if (pressed) {
			if (Input.GetMouseButton(0))
				Send(pressed, "OnCursorDrag");
			else {
				GameObject released = pressed;
				pressed = null;
				Send(released, "OnCursorUp");
				if (released == over)
					Send(released, "OnCursorUpAsButton");
			}
		}
	}

	protected void Send(GameObject target, string message) {
		if (target)
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
