/*
 * Hides the object 10 units below the world origin at start, then returns it to its scene position
 * when lawrence-enters fires; Dejected crossfades to a sitting animation.
 */
using UnityEngine;

public class LowerDepthsRiftLawrence : MonoBehaviour {
	public static LowerDepthsRiftLawrence main;

	public void Awake() {
		if (main == null) main = this;
	}

	protected Vector3 initialPosition;

	public void Start() {
		initialPosition = transform.position;
		transform.position = Vector3.zero + new Vector3(0, -10, 0);

		EventManager.AddEventListener("lawrence-enters", delegate() {
			transform.position = initialPosition;
		});
	}

	public void Dejected() {
		animation.CrossFade("LawrenceSittingDejected");
	}
}
