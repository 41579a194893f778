/*
 * Handles scene changes. The first instance to wake becomes main, and Start fades the camera and
 * audio listener in. TravelToScene optionally increments scene-number and fills the title texts
 * from GameStateManager. It then records the destination and title settings in
 * GlobalPersistentState, saves if asked, and loads TitleScene. LoadScene hides the cursor,
 * disables the pause menu, suppresses actors while the camera and audio fade out, and loads the
 * level after fadeOutTime. Quit and LoadEndScreen run a longer timed fade before quitting or
 * loading the act's ending scene.
 */
using UnityEngine;

public class SceneChangeManager : MonoBehaviour {
	public static SceneChangeManager main;

	public bool  fadeIn 	 = true;

	private float fadeOutTime	= 2.0f;
	private float fadeInTime	= 0.1f;

	public void Awake() {
		if ( main == null ) {
			main = this;
		}
	}

	public void Start() {
		if ( fadeIn && Camera.main.GetComponent<CameraFader>() != null ) {
			StartCoroutine( Camera.main.GetComponent<CameraFader>().FadeIn( fadeInTime ) );
		}

		if ( AudioManager.instance ) {
			// A time of zero asks for the listener to come back at once.
			StartCoroutine(AudioManager.FadeInListener(/* time */0f));
		}
	}

	public void TravelToScene( string destinationSceneName, bool incrementSceneNumber = true, bool showTitles = true, bool saveSceneName = true ) {
		if ( incrementSceneNumber ) {
			// Appending to string.Empty turns the int back into text: "3" becomes "4".
			GameStateManager.main.SetGameVar( "scene-number", string.Empty + ( GameStateManager.main.GetGameVar( "scene-number" ).ToInteger() + 1 ), dirty: true );
		}

		GlobalPersistentState gps = GlobalPersistentState.Get();

		if ( showTitles ) {
			// A scene missing from the map throws here, after scene-number has already been
			// incremented.
			if ( !GameStateManager.main.sceneNameMap.ContainsKey( destinationSceneName ) ) {
				throw new System.Exception( "No title info for scene '" + destinationSceneName + "' in GameStateManager.main.sceneNameMap" );
			}

			gps.headingText    = GameStateManager.main.GetSceneNumberText();
			gps.subHeadingText = GameStateManager.main.GetSceneTitleForLevelName( destinationSceneName );
		}

		gps.sceneNameToLoad = destinationSceneName;
		gps.showTitles 			= showTitles;

		if ( saveSceneName ) {
			// Saving before the load lets the game resume at the destination scene.
			GameStateManager.main.SetGameVar( "current-scene-name", destinationSceneName, dirty: true );
			GameStateManager.main.Save();
		}

		LoadScene( "TitleScene" );
	}

	public void LoadOverworld() {
		GameStateManager.main.SetGameVar( "current-scene-name", GameStateManager.main.currentActData.overworldSceneName, dirty: true );
		GameStateManager.main.Save();
		LoadScene( GameStateManager.main.currentActData.overworldSceneName );
	}

	public void LoadUnderworld() {
		GameStateManager.main.SetGameVar( "current-scene-name", GameStateManager.main.currentActData.underworldSceneName, dirty: true );
		GameStateManager.main.Save();
		LoadScene( GameStateManager.main.currentActData.underworldSceneName );
	}

	public void LoadScene( string sceneName ) {
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
		if ( PauseMenu.main ) {
			PauseMenu.main.enabled = false;
		}
		// Actors stay suppressed throughout the fade and are released just before the new level
		// loads.
		Actor.suppressAll = true;

		bool wantsFade = false;

		if ( Camera.main.GetComponent<CameraFader>() != null ) {
			StartCoroutine( Camera.main.GetComponent<CameraFader>().FadeOut( fadeOutTime ) );
			wantsFade = true;
		}

		if ( AudioManager.instance != null ) {
			StartCoroutine( AudioManager.FadeOutListener( /* time */ 1.0f ) );
			wantsFade = true;
		}

		// The delay is always fadeOutTime (2 seconds), even when only the 1-second audio fade is
		// running.
		if ( wantsFade ) {
			StartCoroutine( TimeUtils.Delay( () => {
				Actor.suppressAll = false;
				Application.LoadLevel( sceneName );
			}, waitForSeconds: fadeOutTime ) );
		} else {
			// With neither a fader nor an audio manager, the level loads on this call.
			Actor.suppressAll = false;
			Application.LoadLevel( sceneName );
		}
	}

	public void Quit() {
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
		// Unlike LoadScene, this needs PauseMenu.main, a CameraFader on the main camera and an
		// AudioManager all present.
		PauseMenu.main.enabled = false;
		Actor.suppressAll      = true;

		StartCoroutine( Camera.main.GetComponent<CameraFader>().FadeOut( fadeOutTime ) );
		// The camera fades over seconds 0 to 2, the audio over seconds 3 to 8, and the game quits
		// at 12.
		StartCoroutine( TimeUtils.Delay( () => {
			StartCoroutine( AudioManager.FadeOutListener( /* time */ 5.0f ) );
		}, waitForSeconds: 3f ) );

		StartCoroutine( TimeUtils.Delay( () => {
			Application.Quit();
		}, waitForSeconds: 12f ) );
	}

	public void LoadEndScreen() {
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
		PauseMenu.main.enabled = false;
		Actor.suppressAll      = true;

		StartCoroutine( Camera.main.GetComponent<CameraFader>().FadeOut( fadeOutTime ) );
		StartCoroutine( TimeUtils.Delay( () => {
			StartCoroutine( AudioManager.FadeOutListener( /* time */ 5.0f ) );
		}, waitForSeconds: 3f ) );

		StartCoroutine( TimeUtils.Delay( () => {
			// The same 12-second sequence as Quit, ending by loading the current act's ending
			// scene.
			Application.LoadLevel( GameStateManager.main.currentActData.endingSceneName );
		}, waitForSeconds: 12f ) );
	}
}
