/*
 * Keeps one object alive across scene loads to carry data from one scene to the next, such as the
 * scene to load, title texts and the save game. Get creates the object on first use, and Awake
 * makes sure later copies give way to the first one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalPersistentState : MonoBehaviour {
	public static GlobalPersistentState main;

	public Dictionary<string, string> buildSettings;
	public string				 			 sceneNameToLoad;
	public string 				 			 headingText;
	public string 				 			 subHeadingText;
	public bool 				 			 showTitles;
	public SaveGame 			 			 saveGame;

	/// <summary>
	/// AddComponent runs Awake at once, so main is already set there before the assignment below.
	/// </summary>
	public static GlobalPersistentState Get() {
		if ( main == null ) {
			GameObject globalPersistentStateObject = new GameObject();
			globalPersistentStateObject.name = "_GlobalPersistentState";
			main = globalPersistentStateObject.AddComponent<GlobalPersistentState>();
		}
		return main;
	}

	void Awake() {
		// A second instance, for example one placed in a newly loaded scene, destroys its own
		// object so the first one survives.
		if ( main != null && main != this ) {
			Destroy( this.gameObject );
			return;
		}

		main = this;

		DontDestroyOnLoad( this.gameObject );
	}
}
