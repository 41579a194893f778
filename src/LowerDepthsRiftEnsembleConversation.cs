/*
 * Keeps this object's collider switched off until the activate-ensemble event turns it on.
 */
using UnityEngine;

public class LowerDepthsRiftEnsembleConversation : MonoBehaviour {
	void Start() {
		collider.enabled = false;

		EventManager.AddEventListener("activate-ensemble", delegate() {
			collider.enabled = true;
		});
	}
}
