using UnityEngine;

public class MeteorCraterBystander : MonoBehaviour {
	public Transform defaultTarget;
	public Transform torso;
	public Transform watchTarget;
	[HideInInspector]
	public bool isWatching;
	protected CharacterPointOfInterest poi;
	protected Vector3 turnEulers;
	protected Vector3 turnVelocity;
	protected bool watchDispatched;
	public float watchTurnAngle = 45;
	
	private void Start () {
		poi = GetComponent<CharacterPointOfInterest>();
		poi.poi = defaultTarget;
		// Random start phase keeps several bystanders from idling in sync.
		animation["StandingWorkerIdle"].normalizedTime = Random.value;
	}
	
	private void LateUpdate () {
		Vector3 eulers = torso.localEulerAngles;
		if (isWatching) {
			torso.LookAt(watchTarget.position);
			eulers.x = torso.localEulerAngles.x;
			// localEulerAngles reports 0..360, so angles above 180 are remapped to negative; e.g.
			// 350 becomes -10 before clamping.
			if (eulers.x > 180) {
				eulers.x = -(360 - eulers.x);
			}
			eulers.x = Mathf.Clamp(eulers.x, -watchTurnAngle, watchTurnAngle);
		}
		// When not watching, eulers is the current animated pose, so the torso eases back over
		// about one second.
		// Each angle is taken the short way round from the current one, so a wrap past 0/360 is no
		// spin.
		eulers = turnEulers + new Vector3(Mathf.DeltaAngle(turnEulers.x, eulers.x), Mathf.DeltaAngle(turnEulers.y, eulers.y), Mathf.DeltaAngle(turnEulers.z, eulers.z));
		turnEulers = Vector3.SmoothDamp(turnEulers, eulers, ref turnVelocity, 1);
		torso.localEulerAngles = turnEulers;
	}
	
	private void Watch (Transform t) {
		// Only one pending change at a time; a second Watch during the random delay is dropped.
		if (!watchDispatched) {
			watchDispatched = true;
			StartCoroutine(TimeUtils.Delay(delegate {
				watchTarget = t;
				poi.poi = t;
				isWatching = true;
				watchDispatched = false;
			}, Random.Range(0.1f, 3)));
		}
	}
	
	private void Unwatch () {
		// A Watch still pending is called off, so a quick exit leaves the bystander as it was.
		if (watchDispatched && !isWatching) {
			StopAllCoroutines();
			watchDispatched = false;
		}
		if (isWatching && !watchDispatched) {
			watchDispatched = true;
			StartCoroutine(TimeUtils.Delay(delegate {
				watchTarget = null;
				poi.poi = defaultTarget;
				isWatching = false;
				watchDispatched = false;
			}, Random.Range(0.1f, 3)));
		}
	}
	
	private void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Player") {
			Watch(other.GetComponent<CharacterPointOfInterest>().head);
		}
	}
	
	private void OnTriggerExit (Collider other) {
		if (other.gameObject.tag == "Player") {
			Unwatch();
		}
	}
}
