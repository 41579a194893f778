/*
 * Sets up the attached TextRendererButton with a column width of 8 and the text Button, and logs a
 * message when it is clicked.
 */
using UnityEngine;

public class TextButtonTest : MonoBehaviour 
{
	private void Start ()
	{
		TextRendererButton button = GetComponent<TextRendererButton>();
		button.columnWidth = 8;
		button.Parse("Button");
		button.clickAction = () => Debug.Log("da click");
	}
}
