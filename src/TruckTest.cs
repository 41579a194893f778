/*
 * Simulates a truck body riding on four springy tires. Each physics step, a damped spring moves a
 * smoothed height for each tire toward that tire's actual y. Each frame, the body is then placed
 * at the centre of the four smoothed points and tilted to their averaged normal. fly, fry, bly and
 * bry hold the heights, and flv, frv, blv and brv hold their velocities.
 */
using UnityEngine;

public class TruckTest : MonoBehaviour
{
	public float spring;
	public float damping;
	public float timescale;
	public Transform tireFrontLeft;
	public Transform tireFrontRight;
	public Transform tireBackLeft;
	public Transform tireBackRight;
	
	/// <summary>
	/// The heights start at 0, so the body begins at y 0 and springs up toward the tires.
	/// </summary>
	protected float fly;
	protected float fry;
	protected float bly;
	protected float bry;
	protected float flv;
	protected float frv;
	protected float blv;
	protected float brv;
	
	public Vector3 GetNormal()
	{
		// Averages the normals of two triangles, one through p1, p2 and p3 and one through p4, p3
		// and p2, so a twisted set of four points still gets a single normal.
		Vector3 p1 = tireFrontLeft.position;
		Vector3 p2 = tireFrontRight.position;
		Vector3 p3 = tireBackLeft.position;
		Vector3 p4 = tireBackRight.position;
		
		// Only y is smoothed; x and z come straight from the tire transforms.
		p1.y = fly;
		p2.y = fry;
		p3.y = bly;
		p4.y = bry;
		
		Vector3 normal =
			Vector3.Lerp(
					Vector3.Cross(p2 - p1, p1 - p3), 
					Vector3.Cross(p3 - p4, p4 - p2),
					0.5f).normalized;
		return normal;
	}
	
	public Vector3 GetOrigin()
	{
		Vector3 p1 = tireFrontLeft.position;
		Vector3 p2 = tireFrontRight.position;
		Vector3 p3 = tireBackLeft.position;
		Vector3 p4 = tireBackRight.position;
		
		p1.y = fly;
		p2.y = fry;
		p3.y = bly;
		p4.y = bry;
		
		Vector3 origin = (Vector3.Lerp(p1 + ((p2 - p1) * 0.5f), p3 + ((p4 - p3) * 0.5f), 0.5f));
		
		// The midpoint of the two axle midpoints equals the average of all four points.
		return origin;
	}
	
	public void FixedUpdate()
	{
		Vector3 p1 = tireFrontLeft.position;
		Vector3 p2 = tireFrontRight.position;
		Vector3 p3 = tireBackLeft.position;
		Vector3 p4 = tireBackRight.position;
		
		// This is the same damped-spring step as HookeConstraint, with one spring and one damping
		// value shared by all four tires.
		flv += (-spring * (fly - p1.y)) * timescale;
		frv += (-spring * (fry - p2.y)) * timescale;
		blv += (-spring * (bly - p3.y)) * timescale;
		brv += (-spring * (bry - p4.y)) * timescale;
		
		flv *= (1.0f - (1.0f - damping) * timescale);
		frv *= (1.0f - (1.0f - damping) * timescale);
		blv *= (1.0f - (1.0f - damping) * timescale);
		brv *= (1.0f - (1.0f - damping) * timescale);
		
		fly += flv * timescale;
		fry += frv * timescale;
		bly += blv * timescale;
		bry += brv * timescale;
	}
	
	public void Update()
	{
		// Forward stays world +z while up follows the normal, so the body pitches and rolls but
		// never yaws.
		transform.rotation = Quaternion.LookRotation(Vector3.forward, GetNormal());
		transform.position = GetOrigin();
	}
}
