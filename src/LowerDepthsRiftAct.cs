using UnityEngine;

/// <summary>
/// No behaviour yet.
/// </summary>
public class LowerDepthsRiftAct : MonoBehaviour
{
	private void Start ()
	{
	
	}
}
