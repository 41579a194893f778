/*
 * After pauseLength, shows the title for pauseLength, clears it, waits half that, then loads
 * ActSelectionScreen; at the default of 2 this takes 5 seconds.
 */
using System.Collections;
using UnityEngine;

public class InitialSceneTitleText : MonoBehaviour
{
	public TextRenderer headingTextRenderer;
	public float pauseLength = 2;

	private void Start()
	{
		headingTextRenderer.alignment = TextAlignment.Center;
		headingTextRenderer.anchor = TextAnchor.MiddleCenter;
		StartCoroutine(DisplayText());
	}
	
	private IEnumerator DisplayText()
	{
		yield return new WaitForSeconds(pauseLength);
		headingTextRenderer.Parse("KENTUCKY\nROUTE\nZERO");
		yield return new WaitForSeconds(pauseLength);
		headingTextRenderer.Clear();
		yield return new WaitForSeconds(pauseLength / 2);
		Application.LoadLevel("ActSelectionScreen");
	}
}
