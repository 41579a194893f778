using UnityEngine;

/// <summary>
/// The player's settings. The holder is made on first use and kept across scene loads, so that it is
/// ready before any Awake reads it.
/// </summary>
public class GameSettings : MonoBehaviour {
	private static GameSettings instance;

	public float volume = 1f;
	public float DialogCharactersPerSecond = 30f;
	public bool console = false;

	public static GameSettings main {
		get {
			if ( instance == null ) {
				GameObject settingsObject = new GameObject( "_GameSettings" );
				instance = settingsObject.AddComponent<GameSettings>();
				DontDestroyOnLoad( settingsObject );
			}
			return instance;
		}
	}

	/// <summary>
	/// Reads the settings the player saved; what was never saved keeps its default.
	/// </summary>
	public void LoadSettings() {
		volume = PlayerPrefs.GetFloat( "volume", volume );
		DialogCharactersPerSecond = PlayerPrefs.GetFloat( "dialog-characters-per-second", DialogCharactersPerSecond );
		console = PlayerPrefs.GetInt( "console", console ? 1 : 0 ) == 1;
	}
}
