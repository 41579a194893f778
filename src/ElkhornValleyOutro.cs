/*
 * Sets up the outro: hides the cursor, turns off shannon's companion behaviour, sets conway
 * limping, drops a marker after five seconds and marks the mine complete on leaving the area. The
 * archivist condition picks between two branches. The shack branch opens the shack and its
 * conversation. The other branch plays a surface conversation once shannon arrives. Both branches
 * later restore the game cursor and re-enable shannon as a companion.
 */
using UnityEngine;

public class ElkhornValleyOutro : MonoBehaviour {

	public Transform shack;
	public Actor shackActor;

	public CharacterManager conway;
	public CharacterManager shannon;

	public TextAsset nonArchiveConversation;

	public void Start () {

		if ( GameStateManager.main.CheckCondition("elkhorn-mine-heard-about-archivists") )
			EnableShack();
		else
			DisableShack();

		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
		PauseMenu.main.defaultCursorState = MouseCursorState.Hide;

		shannon.GetComponent<CharacterCompanion>().enabled = false;

		GameStateManager.main.SetGameVar("conway-limp", "true", true );

		StartCoroutine( TimeUtils.Delay(delegate() {
			Marker.main.Drop( Places.P("IntroEndPosition"), true, true );
		}, 5) );

		EventManager.AddEventListener("leaving-area", delegate() {
			GameStateManager.main.SetGameVar( "elkhorn-mine-complete", "true", true );
		});
	}

	public void EnableShack () {
		shack.gameObject.SetActive(true);
		// Opens the conditional nav-mesh layer to conway's agent; DisableShack closes the same
		// layer.
		NavMeshUtils.EnableLayer( conway.agent, NavMeshLayer.Conditional );
		shackActor.suppress = false;

		StartCoroutine( TimeUtils.Delay(delegate() {
			InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
			PauseMenu.main.defaultCursorState = MouseCursorState.GameCursor;
		}, 10));

		// The listener captures this local flag, so repeated exit events move shannon only once.
		bool shannonLeftMine = false;
		EventManager.AddEventListener("shannon-exits-mine-to-shack", delegate() {
			if ( shannonLeftMine ) return;

			shannonLeftMine = true;

			shannon.transform.position = Places.P("IntroStartPosition");
			shannon.agent.SetDestination( Places.P("ShackInsidePositionShannon") );
		});

		// When the conversation ends, shannon goes outside, a marker drops there and the shack
		// actor is suppressed; companion behaviour returns three seconds later.
		EventManager.AddEventListener("shack-conversation-end", delegate() {
			shannon.SetMobility(0);
			shannon.agent.SetDestination( Places.P("ShackOutsidePositionShannon") );
			Marker.main.Drop( Places.P("ShackOutsidePosition"), true, true );
			shackActor.suppress = true;

			GameStateManager.main.SetGameVar("shannon-companion","true", true );

			StartCoroutine( TimeUtils.Delay( delegate () {
				shannon.GetComponent<CharacterCompanion>().enabled = true;
			}, 3 ) );
		}, false);

	}

	public void DisableShack () {
		shack.gameObject.SetActive(false);
		NavMeshUtils.DisableLayer( conway.agent, NavMeshLayer.Conditional );
		shackActor.suppress = true;

		// After 20 seconds shannon walks to the end position. Only on arrival does the
		// conversation start, with the marker stopped and locked and all actors suppressed.
		StartCoroutine( TimeUtils.Delay( delegate() {
			shannon.MoveTo( transform.Find("/IntroEndPositionShannon"), delegate() {

				shannon.GetComponent<CharacterCompanion>().enabled = true;

				InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
				PauseMenu.main.defaultCursorState = MouseCursorState.GameCursor;

				Actor.suppressAll = true;

				Marker.main.Stop();
				Marker.main.Lock();
				DialogManager.LoadAndStartConversation(  nonArchiveConversation, shannon.transform.position + new Vector3(0,2,0), 0, false, false );
			} );
		}, 20f ) );

		// Undoes the marker lock and the actor suppression applied before the surface
		// conversation.
		EventManager.AddEventListener("surface-conversation-end", delegate() {
			GameStateManager.main.SetGameVar("shannon-companion","true", true );
			Marker.main.Unlock(false);
			Actor.suppressAll = false;
		});
	}

}
