/*
 * A timed title card: with pauseLength 2 it waits 1 second, shows the heading for 4, stays blank
 * for 2, then loads the act selection screen.
 */
using UnityEngine;
using System.Collections;

public class EndSceneTitleText : MonoBehaviour {

	public TextRenderer headingTextRenderer;
	public float pauseLength = 2f;

	private void Start() {
		StartCoroutine (DisplayText ());
	}
	
	private IEnumerator DisplayText () {
		yield return new WaitForSeconds(pauseLength/2);
		headingTextRenderer.Parse( "END\nOF\nACT I" );

		yield return new WaitForSeconds(pauseLength*2);
		headingTextRenderer.Clear();

		yield return new WaitForSeconds(pauseLength);
		Application.LoadLevel( "ActSelectionScreen" );
	}
}
