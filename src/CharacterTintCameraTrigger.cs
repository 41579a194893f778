using UnityEngine;

// designed to go on gameObjects with rendering
public class CharacterTintCameraTrigger : MonoBehaviour
{
	/// <summary>
	/// Enabled only while this renderer is visible.
	/// </summary>
	public GameObject tintCamera;
	
	public void Awake()
	{
		tintCamera.SetActive(false);
	}
	
	public void OnBecameVisible()
	{
		tintCamera.SetActive(true);
	}
	
	public void OnBecameInvisible()
	{
		tintCamera.SetActive(false);
	}
	
}
