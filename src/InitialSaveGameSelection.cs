/*
 * Shows a start menu with continue, restart and quit buttons below a 128-pixel margin. Awake
 * builds the text styles and Start loads or creates the save before any button is clicked. Each
 * button clears showGUI before acting, so the menu stops drawing while a scene loads.
 */
using UnityEngine;

public class InitialSaveGameSelection : MonoBehaviour
{
	/// <summary>
	/// Overwritten by each instance's Awake, so the last one to wake is kept.
	/// </summary>
	public static InitialSaveGameSelection main;

	public Font font;
	/// <summary>
	/// Used as the background for both the normal and hover states, so only the text shows and
	/// changes colour on hover.
	/// </summary>
	public Texture2D transparentTexture;

	public bool showGUI = true;

	private GUIStyle titleStyle;
	private GUIStyle optionStyle;

	private void Awake()
	{
		main = this;

		optionStyle = new GUIStyle();
		optionStyle.font = font;
		optionStyle.alignment = TextAnchor.MiddleCenter;
		optionStyle.normal = new GUIStyleState();
		optionStyle.normal.textColor = new Color(0.87f, 0.67f, 0.27f, 1f);
		optionStyle.normal.background = transparentTexture;
		optionStyle.hover = new GUIStyleState();
		optionStyle.hover.textColor = new Color(0.0f, 1f, 0.53f, 1f);
		optionStyle.hover.background = transparentTexture;
		
		titleStyle = new GUIStyle();
		titleStyle.font = font;
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.normal = new GUIStyleState();
		titleStyle.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1f);
		titleStyle.normal.background = transparentTexture;
	}

	private void Start()
	{
		// Runs before the first OnGUI, whose buttons read game variables.
		SaveGame.LoadOrCreateSaveGame();
	}
	
	private void OnGUI()
	{
		if (!showGUI)
		{
			return;
		}

		int topMargin = 128;
		GUILayout.BeginArea(new Rect(0, topMargin, Screen.width, Screen.height - topMargin));
		GUILayout.BeginVertical ();

		if (GUILayout.Button ("Continue game", optionStyle)) 
		{
			showGUI = false;
			string levelToLoad = GameStateManager.main.GetGameVar("current-scene-name").ToString();
			// The act's overworld goes through LoadOverworld; any other saved scene is reached
			// through TravelToScene.
			if(levelToLoad == GameStateManager.main.currentActData.overworldSceneName)
			{
				SceneChangeManager.main.LoadOverworld();
			}
			else
			{
				SceneChangeManager.main.TravelToScene(levelToLoad, false, true, true);
			}
		}

		// An empty label used only as spacing between buttons.
		GUILayout.Label(string.Empty, titleStyle);
		if (GUILayout.Button ("Restart Act I", optionStyle)) 
		{
			showGUI = false;
			// The act is reset and saved first, so the scene name read below comes from the reset
			// state.
			GlobalPersistentState.Get().saveGame.ResetSaveDataForAct(GameStateManager.main.currentActData.actName);
			GameStateManager.main.Save();

			SceneChangeManager.main.TravelToScene(GameStateManager.main.GetGameVar("current-scene-name").ToString(), false, true, true);
		}

		GUILayout.Label(string.Empty, titleStyle);
		if (GUILayout.Button ("Quit", optionStyle)) {
			showGUI = false;
			Application.Quit();
		}

		GUILayout.EndVertical ();
		GUILayout.EndArea();
	}
}
