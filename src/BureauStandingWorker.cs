using UnityEngine;


public class BureauStandingWorker : BureauWorker
{
	public Transform defaultTarget;
	public Transform torso;
	public Transform watchTarget;
	public float watchTurnAngle = 45f;

	[HideInInspector] public bool isWatching;

	protected CharacterPointOfInterest poi;
	protected Vector3 turnEulers;
	protected Vector3 turnVelocity;
	protected bool watchDispatched;

	public virtual void Start()
	{
		poi = GetComponent<CharacterPointOfInterest>();
		poi.poi = defaultTarget;
		animation["StandingWorkerIdle"].normalizedTime = Random.value;
	}

	public virtual void LateUpdate()
	{
		// Only the torso pitch (x) follows the target. The other axes damp toward the torso's
		// current angles.
		Vector3 localEulers = torso.localEulerAngles;

		if (isWatching)
		{
			torso.LookAt(watchTarget.position);
			localEulers.x = torso.localEulerAngles.x;

			// clamp to make it subtler
			if (localEulers.x > 180f)
			{
				localEulers.x = -(360f - localEulers.x);
			}

			localEulers.x = Mathf.Clamp(localEulers.x, -watchTurnAngle, watchTurnAngle);
		}
		else if (localEulers.x > 180f)
		{
			// The same range as while watching, so the smoothing takes the short way back.
			localEulers.x = -(360f - localEulers.x);
		}

		turnEulers = Vector3.SmoothDamp(turnEulers, localEulers, ref turnVelocity, 1f);

		torso.localEulerAngles = turnEulers;
	}

	public override void Watch(Transform t)
	{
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
		if (watchDispatched && !isWatching)
		{
			StopAllCoroutines();
			watchDispatched = false;
		}
		if (isWatching && !watchDispatched)
		{
			watchDispatched = true;
			StartCoroutine(TimeUtils.Delay(() => {
				// A null target is fine here because LateUpdate reads it only while isWatching is
				// true.
				watchTarget = null;
				poi.poi = defaultTarget;
				isWatching = false;
				watchDispatched = false;
			}, Random.Range(0.1f, 3f)));
		}
	}
}
