using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Calls CascadeUpdate (in Update) and CascadeLateUpdate (in LateUpdate) on the components of each
/// object that holds a Cascade, disabled ones too, all in one pass a frame. In the update pass the
/// camera's object comes last, so it moves after the actors and rails have; in the late pass it comes
/// first, so what follows the camera sees where it went.
/// </summary>
public class Cascade : MonoBehaviour {
	protected static List<Cascade> cascades = new List<Cascade>();

	public void OnEnable() {
		cascades.Add(this);
	}

	public void OnDisable() {
		cascades.Remove(this);
	}

	public void Update() {
		if (First())
			Run("CascadeUpdate", false);
	}

	public void LateUpdate() {
		if (First())
			Run("CascadeLateUpdate", true);
	}

	// The first live cascade runs the pass for all.
	protected bool First() {
		cascades.RemoveAll(c => c == null);
		return cascades[0] == this;
	}

	protected static void Run(string message, bool cameraFirst) {
		foreach (bool camera in new bool[] { cameraFirst, !cameraFirst }) {
			foreach (Cascade c in cascades.ToArray()) {
				if (c != null && (c.camera != null) == camera)
					c.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
