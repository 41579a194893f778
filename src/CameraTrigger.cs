/*
 * Blends a camera control to full weight when a Player-tagged collider enters the trigger and back
 * to 0 when it leaves. With autoBlend the rig times the blend; otherwise blendTime does.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour {
	public CameraControl control;
    public bool autoBlend;
	public float blendTime = 1.0f;
 	public void OnTriggerEnter (Collider other) {
  		if (other.tag == "Player") {
            if (autoBlend) {
			    // control.name is its GameObject's name, which is the key Remap uses.
			    control.rig.Blend(control.name, 1);
            } else {
                control.Blend(1, blendTime);
            }
		}
 	}
 	public void OnTriggerExit (Collider other) {
 		if (other.tag == "Player") {
            if (autoBlend) {
			    control.rig.Blend(control.name, 0);
            } else {
                control.Blend(0, blendTime);
            }
		}
 	}
 }
