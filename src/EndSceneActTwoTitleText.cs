/*
 * Shows the end-of-act heading after half a pause and clears it after two more pauses. One pause
 * later it loads the act selection scene, so a pause of 2 gives 1, 4 and 2 seconds.
 */
using UnityEngine;
using System.Collections;

public class EndSceneActTwoTitleText : MonoBehaviour {

	public TextRenderer headingTextRenderer;
	public float pauseLength = 2f;
	
	private void Start() {
		StartCoroutine (DisplayText ());
	}
	
	private IEnumerator DisplayText () {
		yield return new WaitForSeconds(pauseLength/2);
		headingTextRenderer.Parse( "END\nOF\nACT II" );
		
		yield return new WaitForSeconds(pauseLength*2);
		headingTextRenderer.Clear();
		
		yield return new WaitForSeconds(pauseLength);
		Application.LoadLevel( "ActSelectionScreen" );
	}
}
