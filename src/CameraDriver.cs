/*
 * Drives the main camera from its rig each frame. If a Cascade component is on the object,
 * sampling happens in CascadeLateUpdate; otherwise it happens in LateUpdate.
 */
using UnityEngine;

public class CameraDriver : MonoBehaviour {
	public CameraRig rig;
	protected bool cascaded;
	public static CameraDriver main {
		// Looked up through Camera.main on every access.
		get { return Camera.main.GetComponent<CameraDriver>(); }
	}
    public void Start() {
		if(GetComponent<Cascade>()) {
			cascaded = true;
		}
    }
    /// <summary>
    /// Does nothing without a rig. Otherwise it sets the field of view and position and aims the
    /// camera at the blended focal point.
    /// </summary>
    public void Sample() {
        if(rig) {
			CameraSample sample = new CameraSample();
			rig.Sample(ref sample);
			camera.fieldOfView = sample.fieldOfView;
			camera.transform.position = sample.cameraPosition;
			camera.transform.LookAt(sample.focalPoint);
        }
    }
	public void LateUpdate () {
		if (!cascaded) {
			Sample();
		}
	}
	public void CascadeLateUpdate() {
		if (cascaded) {
			Sample();
		}
	}
}
