using UnityEngine;
using System.Collections.Generic;

public class LowerDepthsRiftInputSelector : MonoBehaviour {
	public static LowerDepthsRiftInputSelector main;

	void Awake() {
		if (main == null) main = this;
	}

	public bool useRift = true;

	public Camera nonRiftCamera;

	public List<Camera> riftCameras;

	public Transform subtitle;

	public float nonRiftSubtitleScale = 2f;

	public bool galleryMode;

	private bool started;

	private void Start() {
		if (useRift == false) {
			//Setup on next frame delay to make sure RiftSightline knows what cameras we're talking about
			StartCoroutine(TimeUtils.DelayOneFrame(delegate() {
				SetupNonRift();
			}));
		} else if (galleryMode == false) {
			StartIntro();
		}
	}

	private void Update() {
		//Wait until we're ready to start the intro to fire it
		if (galleryMode == true && started == false && useRift == true) {
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) {
				StartIntro();
			}
		}
	}

	private void SetupNonRift() {
		nonRiftCamera.enabled = true;

		RiftSightline.main.debug = true;
		RiftSightline.main.SetupDebug();

		subtitle.GetComponent<RiftWidget>().viewportScale = nonRiftSubtitleScale;

		PauseMenu.main.canPause = true;

		StartIntro();
	}

	private void StartIntro() {
		started = true;

		// The start-intro event is sent one frame later, so listeners added in other Start methods
		// exist before it fires.
		StartCoroutine(TimeUtils.DelayOneFrame(delegate() {
			EventManager.TriggerEvent("start-intro");
		}));
	}
}
