/*
 * Deactivates the listed objects once, when this object leaves view past the left edge, but only
 * after the named event has fired; an empty event name skips that wait.
 */
using UnityEngine;

public class ForestHide : MonoBehaviour {

	public string eventName;
	public Transform[] objectsToHide;

	protected bool conversationFinished;
	protected bool hidden;

	public void Start () {
		if ( eventName.Length > 0 )
			EventManager.AddEventListener( eventName, OnEventTriggered );
		else
			conversationFinished = true;
	}

	public void OnEventTriggered () {
		conversationFinished = true;
	}

	public void OnBecameInvisible () {
		if ( !hidden && conversationFinished ){
			Vector3 screenPosition = Camera.main.WorldToViewportPoint( transform.position );
			
			// Leaving the view past any other edge hides nothing.
			if ( screenPosition.x < 0 ) {
				foreach ( Transform t in objectsToHide ) {
					t.gameObject.SetActive(false);
				}
				hidden = true;
			}
		}
	}
}
