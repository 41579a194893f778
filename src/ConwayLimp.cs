/*
 * Toggles a limp, driven by the "conway-limp" condition at Start and afterwards by the
 * "conway-limp-on" and "conway-limp-off" events. Enabling swaps the mesh, blends in two limp
 * clips, switches footstep sounds, and overrides the platform speeds after saving them; disabling
 * writes the saved speeds back. While limping, LateUpdate pulses the minimum speed with the walk
 * cycle and keeps the limp clips in time with the platform clips.
 */
using UnityEngine;

public class ConwayLimp : MonoBehaviour {
	public bool debugLimp;
	
	public SkinnedMeshRenderer skinnedMeshRenderer;
	public Mesh meshWithoutHat;
	public Mesh meshWithHat;
	
	/// <summary>
	/// The fraction of base speed reached at the slow point of each step; 0.5 halves it.
	/// </summary>
	public static float limpSpeedFactor = 0.5f;
	
	[HideInInspector]
	public bool limpEnabled;
	[HideInInspector]
	public AnimationState idleState;
	[HideInInspector]
	public AnimationState walkState;
	
	protected CharacterManager manager;
	
	protected float baseSpeed;
	protected float baseAnimationSpeed;
	
	protected float platformAutoRotateThreshold;
	protected float platformMinSpeed;
	protected float platformMaxSpeed;
	protected float platformWalkAnimationSpeed;
	
	public void Awake() {
		manager = GetComponent<CharacterManager>();
		
		idleState = animation["ConwayIdleLimp"];
		walkState = animation["ConwayWalkLimp"];
		
		idleState.layer = 20;
		walkState.layer = 11;
		
		// Speed 0 leaves the clips' time to be set by hand in LateUpdate.
		idleState.speed = 0;
		walkState.speed = 0;
	}
	
	public void Start() {
		manager.platform.minSpeed = 2f;
		manager.platform.maxSpeed = 5f;
		manager.platform.walkAnimationSpeed = 1.8f;
		
		// These values are read after being set just above, so the pulse works from a minimum
		// speed of 2.
		baseSpeed = manager.platform.minSpeed;
		baseAnimationSpeed = manager.platform.walkAnimationSpeed;
		
		platformAutoRotateThreshold = manager.platform.autoRotateThreshold;
		platformMinSpeed = manager.platform.minSpeed;
		platformMaxSpeed = manager.platform.maxSpeed;
		platformWalkAnimationSpeed = manager.platform.walkAnimationSpeed;
		
		if (GameStateManager.main.CheckCondition("conway-limp") || debugLimp) {
			EnableLimp();
		} else {
			DisableLimp();
		}
		
		EventManager.AddEventListener("conway-limp-on", delegate() {
			EnableLimp();
		});
		
		EventManager.AddEventListener("conway-limp-off", delegate() {
			DisableLimp();
		});
	}
	
	public void LateUpdate() {
		if (limpEnabled) {
			// The position in the walk cycle, from 0 to 1, drives the pulse. The doubled, clamped
			// sine keeps factor near 1 through most of the first half and near 0 through the
			// second. For example, time 0.25 gives factor 1 and a minimum speed of 1; time 0.75
			// gives factor 0 and a minimum speed of 2.
			float time = manager.platform.walkState.normalizedTime % 1f;
			
			// nice sine wave
			float factor = Mathf.Clamp(Mathf.Sin(time * Mathf.PI * 2f) * 2f, -1, 1) * 0.5f + 0.5f;
			
			manager.platform.minSpeed = Mathf.Lerp(baseSpeed, baseSpeed * limpSpeedFactor, factor);
			// The idle limp weight falls from 1 at rest to 0 at the slow speed. For example, with
			// base 2 it is 0.5 at a damped speed of 0.5.
			idleState.weight = 1f - Mathf.Clamp01(manager.platform.dampedSpeed / (baseSpeed * limpSpeedFactor));
			
			idleState.normalizedTime = manager.platform.idleState.normalizedTime;
			walkState.normalizedTime = manager.platform.walkState.normalizedTime;
		}
	}
	
	public void EnableLimp() {
		// Already limping: the settings saved by the first enable stay.
		if (limpEnabled)
			return;
		
		manager.SetMobility(0f);
		skinnedMeshRenderer.sharedMesh = meshWithoutHat;
		idleState.enabled = true;
		walkState.enabled = true;
		idleState.weight = 1f;
		walkState.weight = 1f;
		
		limpEnabled = true;
		
		// The pre-limp settings saved here are what DisableLimp restores.
		platformAutoRotateThreshold = manager.platform.autoRotateThreshold;
		platformMinSpeed = manager.platform.minSpeed;
		platformMaxSpeed = manager.platform.maxSpeed;
		platformWalkAnimationSpeed = manager.platform.walkAnimationSpeed;
		
		manager.platform.autoRotateThreshold = 0.5f;
		manager.platform.minSpeed = 2f;
		manager.platform.maxSpeed = 5f;
		manager.platform.walkAnimationSpeed = 1.8f;
		
		CharacterFootsteps footsteps = GetComponent<CharacterFootsteps>();
		if (footsteps != null) {
			footsteps.SetFootstepCollectionByName("limp");
		}
	}
	
	public void DisableLimp() {
		skinnedMeshRenderer.sharedMesh = meshWithHat;
		idleState.enabled = false;
		walkState.enabled = false;
		idleState.weight = 0f;
		walkState.weight = 0f;
		
		limpEnabled = false;
		
		// Restores the values saved when the limp began, or by Start if it never did.
		manager.platform.autoRotateThreshold = platformAutoRotateThreshold;
		manager.platform.minSpeed = platformMinSpeed;
		manager.platform.maxSpeed = platformMaxSpeed;
		manager.platform.walkAnimationSpeed = platformWalkAnimationSpeed;
	}
}
