using UnityEngine;

/// <summary>
/// Steers an ideal ground-plane point and heading toward the target, then smooths the real
/// transform after it and derives facing and roll from how it actually moved.
/// </summary>
public class JulianOverworldBird : MonoBehaviour
{
	public Transform target;
	public float groundSpeed;
	public float angularSpeed;
	public float elevationSpeed;
	public float orbitRadius;
	public float smoothTime;
	public float rollMultiplier;
	public Vector2 elevationRange;
	public Transform wings;
	
	[HideInInspector]
	public Vector3 idealPosition;
	[HideInInspector]
	public Vector3 idealForward;
	[HideInInspector]
	public float elevation;
	[HideInInspector]
	public float roll;
	[HideInInspector]
	public float orbitFactor;
	[HideInInspector]
	public bool hitTarget;
	
	protected Vector3 forwardVelocity;
	protected Vector3 positionVelocity;
	protected Vector3 lastPosition;
	protected Vector3 lastForward;
	protected Vector3 lastEulers;
	
	protected bool atCenter;
	protected Vector3 centerTarget;

	public void Start()
	{
		// Seeds lastPosition at the elevated height so the first frame's movement delta does not
		// point straight up or down.
		lastPosition = transform.position + Vector3.up * elevation;
		lastForward = transform.forward;
		
		idealPosition = transform.position;
		idealForward = transform.forward;
		
		// Kept so the first roll is computed against the starting yaw instead of zero.
		lastEulers = transform.localEulerAngles;
	}
	
	public void HitTarget()
	{
		atCenter = false;
		hitTarget = true;
	}
	
	public void ClearTarget()
	{
		atCenter = false;
		hitTarget = false;
	}

	/// <summary>
	/// Uses Time.deltaTime, which Unity reports as the fixed step inside FixedUpdate.
	/// </summary>
	public void FixedUpdate()
	{
		// Cache out the target position and knock out the y so we're fully on the ground morphologically
		Vector3 t = target.position;
		t.y = 0;
		
		if(hitTarget)
		{
			// Find a reference position and forward that are at the same elevation as our anchor
			Vector3 tref = t;
			Vector3 pref = transform.position;
			pref.y = 0;
			
			// Calculate the radial distance between the two
			float d = Vector3.Distance(tref, pref);
			
			// If we're not in central mode (e.g. at the center of the circle) and our distance is less than a quarter radius, go to central mode
			if(!atCenter && d < orbitRadius * 0.25f)
			{
				atCenter = true;
				
				// Find a point along the circle that is counter-clockwise to our current center, to drive the rest of the movement.
				tref = -Vector3.Cross(Vector3.up, idealForward);
				tref.y = 0;
				tref.Normalize();
				// With orbitRadius 2, the new centre sits 2 units to the side of the anchor,
				// perpendicular to the current heading.
				t = centerTarget = tref * orbitRadius + t;
			}
			
			// If we're not yet at the center, animate towards our anchor target, then center out
			if(!atCenter)
			{
				tref = t - transform.position;
				tref.y = 0;
				tref.Normalize();
				
				// Aims four radii past the anchor so the bird overshoots rather than circling
				// early; centerTarget is overwritten every frame until the centring test passes.
				t = centerTarget = tref * orbitRadius * 4 + t;
			}
			else
			{
				// Otherwise, keep up with the center target
				t = centerTarget;
				
				// Leaves centring once the bird drifts more than a quarter radius from the anchor,
				// dropping hitTarget so it stops chasing.
				if(d > orbitRadius * 0.25f)
				{
					atCenter = false;
					hitTarget = false;
				}
			}
		}
		
		// Calculate some basic steering values
		float turnRate = angularSpeed * Mathf.Deg2Rad * Time.deltaTime;
		Vector3 cross = Vector3.Cross(Vector3.up, idealForward);
		
		// Calculate our distance to the target, and use that to get an orbit intensity factor. When near the target, this is 1, and 
		// tends towards 0 when far away
		float td = Vector3.Distance(idealPosition, t);
		// absOrbitFactor keeps the distance to t; orbitFactor may be replaced below. For example,
		// td 1 with orbitRadius 4 gives 0.75.
		float absOrbitFactor = orbitFactor = 1 - Mathf.Clamp01(td / orbitRadius);
		
		// Update the orbit factor itself if we're centering
		if(atCenter)
			orbitFactor = 1 - Mathf.Clamp01(Vector3.Distance(idealPosition, target.position) / orbitRadius);
			
		// Body scalar
		float orbitRadiusScaled = Mathf.Lerp(0, orbitRadius, absOrbitFactor);
		
		// Find which direction we should steer to try to land on an orbit
		Vector3 targetDelta = (t - idealPosition).normalized;
		float dot = Vector3.Dot(cross, targetDelta);
		// 1 only when the target lies on the negative side of cross, adding a sideways offset that
		// stretches the orbit point.
		float doTurn = dot < 0 ? 1 : 0;
		Vector3 targetCross = Vector3.Cross(Vector3.up, targetDelta);
		
		// Calculate an orbital position (at our current delta from the target), plus our little sausage detail
		Vector3 orbitPosition = t + targetCross * orbitRadiusScaled + cross * orbitRadiusScaled * doTurn;
		
		// Now update our delta to the orbit target
		Vector3 orbitDelta = (orbitPosition - idealPosition).normalized;
		// Turns at most turnRate radians per step; the zero magnitude delta keeps idealForward
		// unit length.
		Vector3 orbitedForward = Vector3.RotateTowards(idealForward, orbitDelta, turnRate, 0);
		
		// Update our ideal forward direction
		idealForward = orbitedForward;
		
		// Update our forward along that ideal forward
		idealPosition = idealPosition + idealForward * Time.deltaTime * groundSpeed;
		
		// Update elevation
		elevation = Mathf.MoveTowards(elevation, td < orbitRadius * 3 ? elevationRange.x : elevationRange.y, Time.deltaTime * elevationSpeed);
		
		// Calculate our actual position
		transform.position = Vector3.SmoothDamp(transform.position, idealPosition + Vector3.up * elevation, ref positionVelocity, smoothTime);
		
		// Calculate forward given our movement delta
		Vector3 forwardDelta = (transform.position - lastPosition).normalized;
		
		// Skips the facing update on frames with no movement, where the normalized delta is zero.
		if(forwardDelta.sqrMagnitude > 0)
			transform.forward = forwardDelta;
			
		// Calculate roll for fun
		Vector3 e = transform.localEulerAngles;
		float de = Mathf.DeltaAngle(lastEulers.y, e.y);

		// Roll is proportional to the yaw change since the last step, so straight flight gives
		// zero roll.
		e.z = roll = de * rollMultiplier;
		transform.localEulerAngles = e;
		
		// Update our position variables
		lastPosition = transform.position;
		lastForward = transform.forward;
		lastEulers = transform.localEulerAngles;
	}

	public void Update()
	{
		// Fed the running time for the wing shader.
		wings.renderer.material.SetFloat("_WingTime", Time.time);
	}

	public void OnDrawGizmos()
	{
		if(target != null) {
			Gizmos.color = Color.red;
			Gizmos.DrawRay(target.position - Vector3.right * 0.5f, Vector3.right);
			Gizmos.DrawRay(target.position - Vector3.forward * 0.5f, Vector3.forward);
	
		}

		Gizmos.color = Color.blue;
		Gizmos.DrawRay(transform.position, transform.forward);
		Gizmos.color = Color.green;
		Gizmos.DrawRay(transform.position, transform.up);
	}
}
