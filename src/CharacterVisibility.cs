using UnityEngine;

// this basically just forwards view messages to the parent
public class CharacterVisibility : MonoBehaviour
{
	public void OnBecameVisible()
	{
		// Renderer visibility messages reach only the renderer's own object, so they are passed on
		// to the parent.
		transform.parent.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnBecameInvisible()
	{
		transform.parent.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
	}
}
