/*
 * Keeps the prefabs for dialog boxes and text and can force a windowed resolution on Awake. A
 * static method builds dialog boxes from the prefab and needs the single instance.
 */
using UnityEngine;
using System;

[Serializable]
public class ScreenSize {
	public int width;
	public int height;

	public ScreenSize(int _width, int _height) {
		width = _width;
		height = _height;
	}
}

public class GUIManager : MonoBehaviour {
	public static GUIManager instance;

	public GameObject dialogBoxPrefab;
	public GameObject dialogTextRendererPrefab;
	public GameObject dialogTextRendererButtonPrefab;

	public bool forceResolution;
	public ScreenSize resolutionToForce;

	void Awake() {
		if (instance) {
			throw new Exception("You should only have one GUIManager in the scene");
		}
		instance = this;

		if (forceResolution) {
			Screen.SetResolution(resolutionToForce.width, resolutionToForce.height, false);
		}
	}

	public static DialogBox CreateDialogBox(string customDisplayLayer = "") {
		DialogBox result = (Instantiate(instance.dialogBoxPrefab) as GameObject).GetComponent<DialogBox>();

		// An empty name keeps the prefab's layers. Otherwise only the box and its backdrop,
		// triangle and overlay objects move to the named layer.
		if (customDisplayLayer != string.Empty) {
			int layer = LayerMask.NameToLayer(customDisplayLayer);
			result.gameObject.layer = layer;
			result.backdrop.layer = layer;
			result.triangle.layer = layer;
			result.overlay.layer = layer;
		}

		return result;
	}
}
