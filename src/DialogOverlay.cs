/*
 * Adds a disabled screen-space GUITrigger that start-conversation enables and end-conversation
 * disables, so its collider is active only during a conversation.
 */
using UnityEngine;

public class DialogOverlay : MonoBehaviour {
	protected GUITrigger guiTrigger;

	public void Start() {
		this.guiTrigger = this.gameObject.AddComponent<GUITrigger>();
		this.guiTrigger.screenSpace = true;
		this.guiTrigger.extents = new Vector2(0.5f, 0.5f);
		this.guiTrigger.offset = new Vector2(0.5f, 0.5f);
		this.guiTrigger.enabled = false;

	this.transform.Translate(Vector3.forward * 10f);

		EventManager.AddEventListener("start-conversation", delegate() {
			this.guiTrigger.enabled = true;
		}, false);

		EventManager.AddEventListener("end-conversation", delegate() {
			this.guiTrigger.enabled = false;
		}, false);
	}
}
