/*
 * Pressing X calls OVRDevice.ResetOrientation with index 0.
 */
using UnityEngine;

public class RiftCorrectionShortcuts : MonoBehaviour {
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.X)) {
            OVRDevice.ResetOrientation(0);
        }
    }
}
