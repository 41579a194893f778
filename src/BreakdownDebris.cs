/*
 * Plays the BreakdownDebris animation at speed when an object named Motorcycle enters this
 * trigger. If transformDebris is set and the Object child has a child, that piece is also blended
 * from its starting local pose toward finalOffset and finalEulers. The blend follows the
 * animation's normalized time, shaped by transformTimeBias and transformTimeScale.
 */
using UnityEngine;

public class BreakdownDebris : MonoBehaviour 
{
	public float speed = 1.0f;
	
	public float transformTimeScale = 1.0f;
	public bool transformDebris;
	public Vector3 finalOffset;
	public Vector3 finalEulers;
	public float transformTimeBias;
	
	protected Transform debrisObject;
	protected Vector3 initialOffset;
	protected Vector3 initialEulers;
	
	protected AnimationState debrisAnim;
	
	public void Start()
	{
		debrisAnim = animation["BreakdownDebris"];
		debrisAnim.speed = speed;
		
		Transform t = transform.Find("Object");
		// With no child to move, the flag is cleared, so Update never reads debrisObject.
		if (t.childCount > 0 && transformDebris)
		{
			debrisObject = t.GetChild(0);
			initialOffset = debrisObject.localPosition;
			initialEulers = debrisObject.localEulerAngles;
		}
		else
		{
			transformDebris = false;
		}
	}
	
	public void Update()
	{
		if (transformDebris)
		{
			// Clamping keeps the blend at its end pose once the animation's normalized time passes
			// 1.
			float normalizedTime = Lerp.Linear(0.0f, 1.0f, Mathf.Clamp01(debrisAnim.normalizedTime), transformTimeBias, transformTimeScale);
			debrisObject.localPosition = Vector3.Lerp(initialOffset, finalOffset, normalizedTime);
			debrisObject.localEulerAngles = Vector3.Lerp(initialEulers, finalEulers, normalizedTime);
		}
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == "Motorcycle")
		{
			animation.Play("BreakdownDebris");
		}
	}
}
