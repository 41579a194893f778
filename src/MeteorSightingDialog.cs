/*
 * Starts the conversation two seconds in and holds the drive-away actor until three seconds after
 * pre-begin-meteor-event; five seconds after enter-meteor it records meteor-saw-impact.
 */
using UnityEngine;

public class MeteorSightingDialog : MonoBehaviour {
	public TextAsset conversation;
	public Transform dialogPosition;
	public Actor driveAwayActor;
	public bool debugSkip;
	
	private void Start () {
		if (!debugSkip) {
			StartCoroutine(TimeUtils.Delay(delegate {
				DialogManager.LoadAndStartConversation(conversation, dialogPosition.position);
			}, 2));
		
			driveAwayActor.suppress = true;
			EventManager.AddEventListener("pre-begin-meteor-event", delegate {
				StartCoroutine(TimeUtils.Delay(delegate {
					driveAwayActor.suppress = false;
				}, 3));
			});
		
			EventManager.AddEventListener("enter-meteor", delegate {
				StartCoroutine(TimeUtils.Delay(delegate {
					GameStateManager.main.SetGameVar("meteor-saw-impact", "true");
				}, 5));
			});
		} else {
			// The debug path skips the dialog and the wait, firing begin-meteor-event a frame
			// later so other components' Start listeners already exist.
			StartCoroutine(TimeUtils.DelayOneFrame(delegate {
				EventManager.TriggerEvent("begin-meteor-event");
			}));
		}
	}
}
