using System.Collections;
using UnityEngine;

/// <summary>
/// The title card between scenes: shows the heading and sub-heading that the scene change left in
/// GlobalPersistentState, when it asked for titles, then loads the destination.
/// </summary>
public class TitleSceneTitleText : MonoBehaviour
{
	public TextRenderer headingTextRenderer;
	public TextRenderer subHeadingTextRenderer;
	public float pauseLength = 2;

	private void Start()
	{
		headingTextRenderer.alignment = TextAlignment.Center;
		headingTextRenderer.anchor = TextAnchor.MiddleCenter;
		subHeadingTextRenderer.alignment = TextAlignment.Center;
		subHeadingTextRenderer.anchor = TextAnchor.MiddleCenter;
		StartCoroutine(DisplayText());
	}

	/// <summary>
	/// With the default of 2, the card appears after 1 s, stays 4 s, then 1 s of blank before the
	/// destination loads; without titles it loads at once.
	/// </summary>
	private IEnumerator DisplayText()
	{
		GlobalPersistentState gps = GlobalPersistentState.Get();

		if (gps.showTitles)
		{
			yield return new WaitForSeconds(pauseLength / 2);
			headingTextRenderer.Parse(gps.headingText);
			subHeadingTextRenderer.Parse(gps.subHeadingText);
			yield return new WaitForSeconds(pauseLength * 2);
			headingTextRenderer.Clear();
			subHeadingTextRenderer.Clear();
			yield return new WaitForSeconds(pauseLength / 2);
		}

		Application.LoadLevel(gps.sceneNameToLoad);
	}
}
