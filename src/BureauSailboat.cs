/*
 * Stays hidden unless bureau-visited-and-left holds. Each frame it rocks the object about x and z
 * with the sine and cosine of time, scaled by timeScale and magnitude.
 */
using UnityEngine;


public class BureauSailboat : MonoBehaviour {

	public float timeScale;
	public Vector3 magnitude;

	public void Start()
	{
		if (!GameStateManager.main.CheckCondition("bureau-visited-and-left"))
		{
			gameObject.SetActive(false);
		}
	}

	public void Update()
	{
		transform.localEulerAngles = new Vector3(Mathf.Sin(Time.time * timeScale) * magnitude.x, 0, Mathf.Cos(Time.time * timeScale) * magnitude.z);
	}
}
