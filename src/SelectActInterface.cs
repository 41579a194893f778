/*
 * Draws the title menu with IMGUI. For acts one and two it offers Start, or Restart plus Continue
 * depending on saved conditions, and it adds Quit. Choosing an option sets the current act,
 * adjusts save data and the cursor, travels to a scene, and hides the menu. Start loads or creates
 * the save outside the editor, shows the system cursor and fires disable-save.
 */
using UnityEngine;

public class SelectActInterface : MonoBehaviour 
{
	public Font font;
	public Texture2D transparentTexture;
	private GUIStyle titleStyle;
	private GUIStyle optionStyle;

	private bool showGUI = true;

	private void Awake()
	{
		// Both styles use the transparent texture as background, so buttons draw only their text;
		// options turn green on hover.
		optionStyle = new GUIStyle ();
		optionStyle.font = font;
		optionStyle.alignment = TextAnchor.MiddleCenter;

		optionStyle.normal = new GUIStyleState();
		optionStyle.normal.textColor = new Color (0.87f, 0.67f, 0.27f);
		optionStyle.normal.background = transparentTexture;

		optionStyle.hover = new GUIStyleState ();
		optionStyle.hover.textColor = new Color (0, 1, 0.53f);
		optionStyle.hover.background = transparentTexture;

		
		titleStyle = new GUIStyle ();
		titleStyle.font = font;
		titleStyle.alignment = TextAnchor.MiddleCenter;
		
		titleStyle.normal = new GUIStyleState ();
		titleStyle.normal.textColor = new Color (1, 1, 1);
		titleStyle.normal.background = transparentTexture;
	}
	
	private void Start () 
	{
		if(!Application.isEditor)
		{
			SaveGame.LoadOrCreateSaveGame();
		}

		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.SystemCursor;
		PauseMenu.main.defaultCursorState = MouseCursorState.SystemCursor;
		EventManager.TriggerEvent("disable-save");
	}

	void OnGUI()
	{
		// Every option clears showGUI, so nothing is drawn or clickable after a choice.
		if(!showGUI) return;

		int topMargin = 128;

		GUILayout.BeginArea (new Rect (0, topMargin, Screen.width, Screen.height - topMargin));
		GUILayout.BeginVertical ();
		
		GUILayout.Label ("Kentucky Route Zero", titleStyle);
		// Empty labels act as vertical spacers in the layout.
		GUILayout.Label("", titleStyle);
		GUILayout.Label("", titleStyle);

		ShowActOptions (GameStateManager.main.allActData [GameStateManager.Act.ActOne]);

		GUILayout.Label("", titleStyle);

		ShowActOptions (GameStateManager.main.allActData [GameStateManager.Act.ActTwo]);

		GUILayout.Label("", titleStyle);
		GUILayout.Label("", titleStyle);
		
		// Application.Quit does nothing in the editor, but the menu still hides.
		DisplayOption ("Quit", () => { 
			showGUI = false;
			Application.Quit(); 
		});
		
		GUILayout.EndVertical ();
		GUILayout.EndArea ();
	}

	private void DisplayOption (string text, System.Action action)
	{
		if(GUILayout.Button (text, optionStyle))
		{
			action.Invoke();
		}
	}

	private void ShowActOptions(ActData act)
	{
		// Keys take the form actName:act-actName-started; for actName X that is X:act-X-started.
		bool previousRun = GameStateManager.main.CheckCondition (act.actName + ":act-" + act.actName + "-started");

		if (previousRun)
		{
			// Restart wipes this act's save data and saves before travelling, as Start does.
			DisplayOption ("Restart " + act.verboseActName, () => { 
				GameStateManager.main.currentActData = act; // needed in start route because travel to scene references dynamic scp file

				GlobalPersistentState.Get().saveGame.ResetSaveDataForAct(act.actName);
				GameStateManager.main.Save();

				SceneChangeManager.main.TravelToScene(act.firstSceneName, false, act.showInitialTitles, true); 
				InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
				PauseMenu.main.defaultCursorState = MouseCursorState.SystemCursor;

				showGUI = false;
			});
			
			// Continue appears only for an act that was started and not finished.
			bool finished = GameStateManager.main.CheckCondition (act.actName + ":act-" + act.actName + "-finished");

			if (!finished)
			{
				DisplayOption ("Continue " + act.verboseActName, () => {
					GameStateManager.main.currentActData = act;

					// The saved scene name picks the route. The act's overworld or underworld
					// scene loads directly. Any other scene is travelled to, with titles only if
					// sceneNameMap contains it.
					string lastSceneName = GameStateManager.main.GetGameVar(act.actName + ":current-scene-name").ToString();
					
					string overworldSceneName = act.overworldSceneName;
					string underworldSceneName = act.underworldSceneName;

					if(lastSceneName == overworldSceneName)
					{					
						SceneChangeManager.main.LoadScene(overworldSceneName);
					}
					else if(lastSceneName == underworldSceneName)
					{
						SceneChangeManager.main.LoadScene(underworldSceneName);						
					}
					else 
					{						
						bool showTitles = GameStateManager.main.sceneNameMap.ContainsKey(lastSceneName);
						SceneChangeManager.main.TravelToScene(lastSceneName, false, showTitles, false);
					}
					
					InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
					PauseMenu.main.defaultCursorState = MouseCursorState.SystemCursor;
					showGUI = false; 
				});
			}
		}
		else
		{
			DisplayOption ("Start " + act.verboseActName, () => {
				GameStateManager.main.currentActData = act; // needed in start route because travel to scene references dynamic scp file
				InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
				
				GlobalPersistentState.Get().saveGame.ResetSaveDataForAct(act.actName);
				GameStateManager.main.Save();

				PauseMenu.main.defaultCursorState = MouseCursorState.SystemCursor;
				
				SceneChangeManager.main.TravelToScene(act.firstSceneName, false, act.showInitialTitles, true);

				showGUI = false;
			});
		}
	}
}
