/*
 * Lays out the radio panel each frame: a box, the frequency text offset and four tune buttons.
 * Their sizes and places come from pixel values divided by the camera's pixel size, so they keep
 * the same pixel size at any resolution. Button click areas are then scaled with the buttons.
 * Start caches each button's GUITrigger, so all four buttons must have one.
 */
using UnityEngine;

public class OverworldRadioControls : MonoBehaviour {
	
	public static OverworldRadioControls main;
	
	public float pixelHeight;
	
	public float verticalPixelOffset;
	
	public GUIText number;
	
	public float numberPixelOffset;
	public float buttonPixelOffset;
	public float boxPixelWidth;
	public float boxPixelHeight;
	public Transform box;
	public Transform increaseButton;
	public Transform decreaseButton;
	public Transform seekIncreaseButton;
	public Transform seekDecreaseButton;
	
    GUITrigger increaseButtonTrigger;
    GUITrigger decreaseButtonTrigger;
    GUITrigger seekIncreaseButtonTrigger;
    GUITrigger seekDecreaseButtonTrigger;
	
	void Start() {
		main = this;
		increaseButtonTrigger = increaseButton.GetComponent<GUITrigger>();
		decreaseButtonTrigger = decreaseButton.GetComponent<GUITrigger>();
		seekIncreaseButtonTrigger = seekIncreaseButton.GetComponent<GUITrigger>();
		seekDecreaseButtonTrigger = seekDecreaseButton.GetComponent<GUITrigger>();
	}
	
	public void Update() {
		
		// Buttons are scaled uniformly by height; for pixelHeight 20 on a screen 1000 pixels high,
		// unit is 0.02 on every axis.
		Vector3 unit = Vector3.one * (pixelHeight / Camera.main.pixelHeight);
		
		float verticalOffset = (verticalPixelOffset / Camera.main.pixelHeight);
		float numberOffset = (numberPixelOffset / Camera.main.pixelWidth);
		float seekButtonOffset = (buttonPixelOffset / Camera.main.pixelWidth);
		
		float boxWidth = boxPixelWidth / Camera.main.pixelWidth;
		float boxHeight = boxPixelHeight / Camera.main.pixelHeight;
		
		increaseButton.localScale = unit;
		decreaseButton.localScale = unit;
		seekIncreaseButton.localScale = unit;
		seekDecreaseButton.localScale = unit;
		
		box.localScale = new Vector3(boxWidth, boxHeight, 1);
		
		box.localPosition = new Vector3(0, verticalOffset, 0);
		
		// Tune buttons sit numberOffset to either side of centre, and seek buttons sit a further
		// buttonPixelOffset outward, mirrored on the left.
		increaseButton.localPosition = new Vector3(numberOffset, verticalOffset, 0);
		seekIncreaseButton.localPosition = new Vector3(numberOffset + seekButtonOffset, verticalOffset, 0);
		
		decreaseButton.localPosition = new Vector3(-numberOffset, verticalOffset, 0);
		seekDecreaseButton.localPosition = new Vector3(-numberOffset - seekButtonOffset, verticalOffset, 0);

		// Click extents are 25 times the button scale, so a 0.02 scale gives extents of 0.5.
		float mul = 25;
		
		increaseButtonTrigger.extents.x = increaseButton.localScale.x * mul;
		increaseButtonTrigger.extents.y = increaseButton.localScale.y * mul;
		
		decreaseButtonTrigger.extents.x = decreaseButton.localScale.x * mul;
		decreaseButtonTrigger.extents.y = decreaseButton.localScale.y * mul;
		
		seekIncreaseButtonTrigger.extents.x = seekIncreaseButton.localScale.x * mul;
		seekIncreaseButtonTrigger.extents.y = seekIncreaseButton.localScale.y * mul;
		
		seekDecreaseButtonTrigger.extents.x = seekDecreaseButton.localScale.x * mul;
		seekDecreaseButtonTrigger.extents.y = seekDecreaseButton.localScale.y * mul;
	}
}
