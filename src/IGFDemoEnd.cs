/*
 * Centers the heading renderer, then a coroutine shows three text cards in turn, each followed by
 * a clear and a blank pause. After the last card it quits the application; the sequence takes 18
 * seconds in all.
 */
using System.Collections;
using UnityEngine;

public class IGFDemoEnd : MonoBehaviour
{
	public TextRenderer headingTextRenderer;

	private void Start()
	{
		headingTextRenderer.alignment = TextAlignment.Center;
		headingTextRenderer.anchor = TextAnchor.MiddleCenter;
		StartCoroutine(DisplayText());
	}
	
	private IEnumerator DisplayText()
	{
		headingTextRenderer.Parse("THIS IS THE\nEND OF\nTHE DEMO");
		yield return new WaitForSeconds(5);
		headingTextRenderer.Clear();
		yield return new WaitForSeconds(1);
		headingTextRenderer.Parse("THANK YOU\nFOR PLAYING");
		yield return new WaitForSeconds(4);
		headingTextRenderer.Clear();
		yield return new WaitForSeconds(1);
		headingTextRenderer.Parse("ACT I:\nDECEMBER 2012");
		yield return new WaitForSeconds(5);
		headingTextRenderer.Clear();
		yield return new WaitForSeconds(2f);
		Application.Quit();
	}
}
