using UnityEngine;

public class LowerDepthsRiftKeyShortcuts : MonoBehaviour {
	private float restartTimer;
	private bool restarting;

	private void Update() {
		// Each press changes the volume by 0.1, clamped to the range 0 to 1.
		if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.KeypadPlus)) {
			GameSettings.main.volume += 0.1f;
			GameSettings.main.volume = Mathf.Clamp(GameSettings.main.volume, 0, 1);
		}

		if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Underscore) || Input.GetKeyDown(KeyCode.KeypadMinus)) {
			GameSettings.main.volume -= 0.1f;
			GameSettings.main.volume = Mathf.Clamp(GameSettings.main.volume, 0, 1);
		}

		// R must be held for more than 1 second in one press; releasing it starts the count again.
		// The restarting flag stops the scene from being loaded again before the load ends.
		if (Input.GetKey(KeyCode.R)) {
			restartTimer += Time.deltaTime;
		} else {
			restartTimer = 0;
		}

		if (restartTimer > 1f && restarting == false) {
			Application.LoadLevel(Application.loadedLevel);

			restarting = true;
		}
	}
}
