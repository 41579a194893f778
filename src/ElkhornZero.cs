/*
 * Runs the stop-and-go truck scene. Start sets the animation to half speed, mutes the mine sounds
 * and records the visit, and LateUpdate copies the hidden hazard intensity into the truck.
 * OnTruckStop halts the animation, enables the cursor and starts the truck conversation two
 * seconds later. The start-driving event resumes the animation and loads the underworld after 40
 * seconds if the stopped condition holds, otherwise after 10, fading truck audio over half that
 * time.
 */
using UnityEngine;

public class ElkhornZero : MonoBehaviour {

	public ElkhornZeroTruck truck;

	public Transform truckDialogPosition;
	public TextAsset conversation;

	[HideInInspector]
	public float truckHazardsIntensity;

	public void Start() {
		animation["ElkhornZeroStopAndGo"].speed = 0.5f;
		EventManager.AddEventListener("start-driving", OnStartDriving, false );
		EventManager.TriggerEvent( "disable-cursor" );
		
		AudioManager.SetTagVolume( "mine-sounds", 0 );

		GameStateManager.main.SetGameVar("underworld-saw-elkhorn-zero","true", true );
	}

	public void LateUpdate() {
		truck.hazardsMultiplier = truckHazardsIntensity;
	}
	
	public void OnStartDriving () {
		EventManager.TriggerEvent( "disable-cursor" );
		animation["ElkhornZeroStopAndGo"].speed = 0.5f;

		float timeout;
		if ( GameStateManager.main.CheckCondition("underworld-stopped-at-elkhorn-zero")) {
			// The longer 40-second timeout leaves room for the mine sounds to begin fading in at
			// 10 seconds.
			timeout = 40;

			StartCoroutine( TimeUtils.Delay( delegate() {
				AudioManager.FadeInTag( "mine-sounds", 30, false );
			},10.0f) );

		}else{
			timeout = 10;
		}
		StartCoroutine( TimeUtils.Delay(delegate() {
			SceneChangeManager.main.LoadUnderworld();
		}, timeout));

		AudioManager.FadeOutTag( "truck", timeout / 2, false );
	}

	public void OnTruckEnter () {
		AudioManager.FadeInTag( "truck", 2, false );
	}

	public void OnTruckStop () {
		EventManager.TriggerEvent("enable-cursor");
		animation["ElkhornZeroStopAndGo"].speed = 0;
		StartCoroutine(TimeUtils.Delay(delegate() {
			DialogManager.LoadAndStartConversation( conversation, truckDialogPosition.position, 0, false, false );
		}, 2.0f));
	}

	public void OnTruckExit () {		
	}
}
