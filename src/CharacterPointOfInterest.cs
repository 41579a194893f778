/*
 * Turns a head bone smoothly toward a point of interest: a manually set poi, else defaultPoi.
 * While manual is off, trigger colliders tagged PointOfInterest set and clear poi. The look point
 * is pushed onto a plane limit units ahead of the head's parent, so the head never aims behind it.
 * With no target, or when disabled, it blends back to the animated pose.
 */
using UnityEngine;

public class CharacterPointOfInterest : MonoBehaviour
{
	public bool manual = false;
	public Transform poi;
	public Transform defaultPoi;
	public Transform head;
	public float speed = 6.0f;
	public Vector3 offset;
	public float limit;
	[HideInInspector] public bool disabled = false;
	
	protected Quaternion offsetRotation;
	protected Quaternion targetRotation;
	protected Quaternion actualRotation;
	
	public virtual void Start()
	{
		offsetRotation = Quaternion.Euler(offset.x, offset.y, offset.z);
		actualRotation = head.rotation * offsetRotation;
		targetRotation = actualRotation;
	}
	
	public virtual void LateUpdate()
	{
		Transform target = defaultPoi;
		
		if (poi)
		{
			target = poi;
		}
		
		if (target && !disabled)
		{
			// match limit ray
			Vector3 targetForward = target.position + (target.position - head.position).normalized;
			
			// get the limit ray
			Plane limitPlane = new Plane(transform.forward, head.parent.position + transform.forward * limit);
			// A point in front of the plane slides toward the head, keeping the look direction. A
			// point behind it moves straight forward onto the plane.
			Ray limitRay = new Ray(targetForward, limitPlane.GetSide(targetForward) ? head.position - targetForward : limitPlane.normal);
			
			// reposition
			float enter;
			limitPlane.Raycast(limitRay, out enter);
			targetForward = limitRay.origin + limitRay.direction * enter;
			
			// set target rotation
			targetRotation = Quaternion.LookRotation(targetForward - head.position) * offsetRotation;
		}
		else
		{
			targetRotation = head.rotation;
		}
		
		// Eases at speed per second. OnBecameVisible skips this easing so the head does not swing
		// on coming into view.
		actualRotation = Quaternion.Slerp(actualRotation, targetRotation, Time.deltaTime * speed);
		head.rotation = actualRotation;
	}
	
	public void OnTriggerStay(Collider other)
	{
		if (!manual && other.tag == "PointOfInterest")
		{
			poi = other.transform;
		}
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (!manual && other.tag == "PointOfInterest")
		{
			poi = other.transform;
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (!manual && other.tag == "PointOfInterest")
		{
			poi = null;
		}
	}
	
	public void OnBecameVisible()
	{
		LateUpdate();
		actualRotation = targetRotation;
	}
}
