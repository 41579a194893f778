using UnityEngine;


/// <summary>
/// Turns the whole body toward watchTarget, limited to watchTurnAngle either side of the initial
/// facing.
/// </summary>
public class BureauSittingWorker : BureauWorker
{
	public Transform defaultTarget;
	public Transform watchTarget;
	public float watchTurnAngle = 45f;

	[HideInInspector] public bool isWatching;

	protected CharacterPointOfInterest poi;
	protected bool watchDispatched;

	protected Vector3 initialForward;
	protected Vector3 initialRight;
	protected float dampedAngle;
	protected float angleVelocity;

	public virtual void Start()
	{
		watchTarget = defaultTarget;
		poi = GetComponent<CharacterPointOfInterest>();
		poi.poi = defaultTarget;

		animation.Play("DeskWorkerWait");
		// A random start phase keeps the clerks from idling in sync.
		animation["DeskWorkerWait"].normalizedTime = Random.value;
		initialForward = transform.forward;
		initialRight = transform.right;
	}

	public virtual void LateUpdate()
	{
		transform.LookAt(watchTarget);

		// face the correct way -left or right
		Vector3 forwardXZ = transform.forward;
		forwardXZ.y = 0;
		forwardXZ.Normalize();
		float sign = Vector3.Dot(forwardXZ, initialRight) < 0 ? -1 : 1;

		// compute our angle
		float angle = Mathf.Clamp(Vector3.Angle(forwardXZ, initialForward), -watchTurnAngle, watchTurnAngle);
		dampedAngle = Mathf.SmoothDamp(dampedAngle, angle * sign, ref angleVelocity, 1f);

		transform.forward = Quaternion.Euler(new Vector3(0, dampedAngle, 0)) * initialForward;
	}

	public override void Watch(Transform t)
	{
		// A random delay of 0.1 to 3 s staggers the clerks. A Watch call made while one is pending
		// is dropped.
		if (!watchDispatched)
		{
			watchDispatched = true;

			StartCoroutine(TimeUtils.Delay(() => {
				watchTarget = t;
				poi.poi = t;
				isWatching = true;
				watchDispatched = false;
			}, Random.Range(0.1f, 3f)));
		}
	}

	public override void Unwatch()
	{
		// A Watch still pending is called off, so a quick exit leaves the worker as it was.
		// Otherwise ignored unless the worker is watching and no switch is pending.
		if (watchDispatched && !isWatching)
		{
			StopAllCoroutines();
			watchDispatched = false;
		}
		if (isWatching && !watchDispatched)
		{
			watchDispatched = true;
			StartCoroutine(TimeUtils.Delay(() => {
				watchTarget = defaultTarget;
				poi.poi = defaultTarget;
				isWatching = false;
				watchDispatched = false;
			}, Random.Range(0.1f, 3f)));
		}
	}
}
