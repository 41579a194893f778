/*
 * When the conversation ends, locks the marker, disables the cursor and suppresses all actors. One
 * second later the camera rig jumps away, the audio fades over three seconds and the kitchen scene
 * loads.
 */
using UnityEngine;

public class ForestDoctorsHouse : MonoBehaviour {

	private void Start () {
		EventManager.AddEventListener("end-doctors-house-conversation", OnEndSceneConversation );
	}

	private void OnEndSceneConversation () {
		Marker.main.Lock();
		EventManager.TriggerEvent("disable-cursor");
		Actor.suppressAll = true;

		StartCoroutine( TimeUtils.Delay(delegate () {
			CameraRig.main.transform.position = Vector3.up * 1000;

			StartCoroutine( AudioManager.FadeOutListener( 3f ) );
			StartCoroutine( TimeUtils.Delay(delegate() {
				Application.LoadLevel( "ForestKitchen" );
			}, 3 ) );

		}, 1 ) );
	}
}
