using UnityEngine;

/// <summary>
/// The storage scene's lights: every Light under this object, switched off one at a time or all at
/// once by the scene's events and the console shortcuts.
/// </summary>
public class StorageLighting : MonoBehaviour {
	protected Light[] lights;

	public void Awake() {
		lights = GetComponentsInChildren<Light>();
	}

	public void Start() {
		EventManager.AddEventListener("switch-off-single-light", SwitchOffNextLight);
		EventManager.AddEventListener("lights-off", LightsOff);
		EventManager.AddEventListener("lights-on", LightsOn);
	}

	// The first light still on goes off.
	public void SwitchOffNextLight() {
		foreach (Light light in lights) {
			if (light.enabled) {
				light.enabled = false;
				return;
			}
		}
	}

	public void LightsOff() {
		foreach (Light light in lights) {
			light.enabled = false;
		}
	}

	public void LightsOn() {
		foreach (Light light in lights) {
			light.enabled = true;
		}
	}
}
