using UnityEngine;

/// <summary>
/// Screen-space clickable box. When the object has no collider of its own, it spawns a child
/// trigger whose cursor messages are forwarded here.
/// </summary>
public class GUITrigger : MonoBehaviour {
	public Vector2 offset;
	public Vector2 extents;

	public bool screenSpace = false;
	public bool correctAspectRatio = false;

	[HideInInspector]
	public GUITrigger parent;

	[HideInInspector]
	public GUITrigger child;

	protected BoxCollider boxCollider;
	protected bool dirty = true;

	public void Start() {
		// create child if necessary
		if (!this.collider) {
			GameObject spawnObject = new GameObject("Trigger");
			spawnObject.transform.parent = this.transform;

			boxCollider = spawnObject.AddComponent<BoxCollider>();
			boxCollider.isTrigger = true;
			spawnObject.layer = gameObject.layer;

			child = spawnObject.AddComponent<GUITrigger>();
			child.parent = this;
		}
	}

	public void OnEnable() {
		if (boxCollider) {
			boxCollider.enabled = true;
		}
	}

	public void OnDisable() {
		if (boxCollider) {
			boxCollider.enabled = false;
		}
	}

	public void OnDestroy() {
		if (child) {
			Destroy(this.child.gameObject);
		}
	}

	/// <summary>
	/// The box is rebuilt at most once per rendered frame: LateUpdate marks it dirty, and the next
	/// FixedUpdate rebuilds it.
	/// </summary>
	public void FixedUpdate() {
		if (dirty && child) {
			// compute aspect ratio correction
			Vector2 extents;
			float aspectRatio;

			if (correctAspectRatio) {
				// The pixel sizes are floats, so this is the height-to-width ratio, which scales
				// both the x extent and the x offset.
				aspectRatio = Camera.main.pixelHeight / Camera.main.pixelWidth;
				extents = new Vector2(this.extents.x * aspectRatio, this.extents.y);
			} else {
				aspectRatio = 1f;
				extents = this.extents;
			}

			// convert screen space to viewport space of main camera
			Vector3 p1 = Camera.main.WorldToViewportPoint(this.transform.position);
			if (screenSpace) {
				// revert to original screen space (*_*)
				p1.x = transform.position.x;
				p1.y = transform.position.y;
				// Places the box just past the near clip plane so it sits in front of the world
				// geometry.
				p1.z = Camera.main.nearClipPlane + p1.z * 0.1f;
			}

			p1.x += offset.x * aspectRatio;
			p1.y += offset.y;

			Vector3 p2 = p1 + new Vector3(extents.x, extents.y, 0f);

			// transform back to world space
			p1 = Camera.main.ViewportToWorldPoint(p1);
			p2 = Camera.main.ViewportToWorldPoint(p2);

			// create matching coordinate system: p1 becomes child's origin
			child.transform.position = p1;
			child.transform.forward = Camera.main.transform.forward;

			// calculate relative size
			Vector3 size = child.transform.InverseTransformPoint(p2) - child.transform.InverseTransformPoint(p1);
			size.z = 0f;
			boxCollider.size = size;
			dirty = false;
		}
	}

	public void LateUpdate() {
		dirty = true;
	}

	protected void SendParentMessage(string name) {
		if (parent) {
			parent.gameObject.SendMessage(name, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnCursorEnter() {
		this.SendParentMessage("OnCursorEnter");
	}
	public void OnCursorOver() {
		this.SendParentMessage("OnCursorOver");
	}
	public void OnCursorExit() {
		this.SendParentMessage("OnCursorExit");
	}
	public void OnCursorDown() {
		this.SendParentMessage("OnCursorDown");
	}
	public void OnCursorUp() {
		this.SendParentMessage("OnCursorUp");
	}
	public void OnCursorUpAsButton() {
		this.SendParentMessage("OnCursorUpAsButton");
	}
	public void OnCursorDrag() {
		this.SendParentMessage("OnCursorDrag");
	}
}
