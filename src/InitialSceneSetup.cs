/*
 * Loads game settings in Awake, ahead of Start calls, and hides the mouse cursor in Start.
 */
using UnityEngine;

public class InitialSceneSetup : MonoBehaviour
{
	private void Awake()
	{
		GameSettings.main.LoadSettings();
	}

	private void Start()
	{
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
	}
}
