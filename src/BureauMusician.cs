/*
 * Drives a musician character who grills until a one-time organ performance, then plays and goes
 * back to the grill. Start hides the object unless the bureau-musician condition holds and the
 * organist hasn't been heard yet, but it registers its event listeners in both cases, so
 * musician-enter can show it later. Animation states are layered (grill 0, morsel 1, chords and
 * hold 2, turning 3), and Update crossfades them from a single activityBlend value that is 0 at
 * the grill and 1 at the organ. PreComposition runs the timed performance through events, and
 * stop-pipe-organ brings the musician back through PostComposition.
 */
using UnityEngine;
using System.Collections;

public class BureauMusician : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is assigned even after Start deactivates the object; BureauSounds reads
	/// isPerforming through it.
	/// </summary>
	public static BureauMusician main;

	public Transform grillTongs;
	public Transform grillSmoke;
	public Transform grillFood;
	public Transform fishingGear;
	public Transform chest;
	public bool isPerforming;

	/// <summary>
	/// 0 means grilling and 1 means at the organ. Update moves it toward activityBlendTarget at
	/// 0.25 per second, so a full switch takes 4 s, which is what the 4 s waits in PreComposition
	/// and PostComposition allow for.
	/// </summary>
	[HideInInspector] public float activityBlend;
	[HideInInspector] public float activityBlendTarget;

	/// <summary>
	/// Extra multiplier on the chord clip's weight, eased toward playingChordsWeightTarget in
	/// Update.
	/// </summary>
	protected float playingChordsWeight;
	protected float playingChordsWeightTarget;

	/// <summary>
	/// Seconds after start-pipe-organ before the cursor and actors are released; the stop still
	/// comes 257 s after the start whatever this is set to.
	/// </summary>
	public float delayBeforeRestoringActors = 5f;

	protected AnimationState grilling;
	protected AnimationState turning;
	protected AnimationState playingChords;
	protected AnimationState playingHold;
	protected AnimationState eatMorsel;

	void Awake()
	{
		main = this;
	}

	public void Start()
	{
		if (!GameStateManager.main.CheckCondition("bureau-musician+!bureau-listened-to-organist"))
		{
			gameObject.SetActive(false);
		}
		else
		{
			SetupAnimationStates();
		}

		EventManager.AddEventListener("musician-enter", Enter);
		EventManager.AddEventListener("musician-exit", Exit);
		EventManager.AddEventListener("viewing-organ", OnViewingOrgan);
		EventManager.AddEventListener("stop-pipe-organ", OnStopPipeOrgan);
		EventManager.AddEventListener("organ-chord-change", OnChordChange);
	}

	public void SetupAnimationStates()
	{
		// setup animation states
		grilling = animation["Grilling"];
		grilling.enabled = true;
		grilling.layer = 0;
		grilling.weight = 1;

		eatMorsel = animation["EatMorsel"];
		eatMorsel.layer = 1;
		eatMorsel.speed = 0;
		// The mixing transform limits this clip to the chest and its children, so the grilling
		// layer still drives the rest of the body.
		eatMorsel.AddMixingTransform(chest);

		playingChords = animation["BureauMusicianPlayingChords"];
		playingChords.enabled = true;
		playingChords.layer = 2;
		playingChords.weight = 0;
		playingChords.AddMixingTransform(chest);

		playingHold = animation["BureauMusicianPlayingHold"];
		playingHold.enabled = true;
		playingHold.layer = 2;
		playingHold.weight = 0;

		turning = animation["Turning"];
		turning.enabled = true;
		turning.layer = 3;
		// Speed 0: Update scrubs this clip by setting normalizedTime to activityBlend, so the turn
		// pose follows the blend.
		turning.speed = 0;
		turning.weight = 0;
	}

	public void Enter()
	{
		gameObject.SetActive(true);
	}

	public void Exit()
	{
		gameObject.SetActive(false);
	}

	public void OnViewingOrgan()
	{
		if (gameObject.activeInHierarchy && GameStateManager.main.CheckCondition("bureau-musician+!bureau-listened-to-organist"))
		{
			// Setting this var makes the condition false afterwards, so the performance runs only
			// once.
			GameStateManager.main.SetGameVar("bureau-listened-to-organist", "true", true);
			StartCoroutine(PreComposition());
		}
		else
		{
			// Releases the global suppression that observe-organ raised; on the performing path
			// PreComposition releases it later instead.
			Actor.suppressAll = false;
		}
	}

	public void OnStopPipeOrgan()
	{
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(PostComposition());
		}
	}

	public void OnEnable()
	{
		// Runs on each enable, including when musician-enter reactivates the object.
		SetupAnimationStates();

		if (grillSmoke != null)
		{
			grillSmoke.gameObject.SetActive(true);
		}

		if (grillFood != null)
		{
			grillFood.gameObject.SetActive(true);
		}

		if (fishingGear != null)
		{
			fishingGear.gameObject.SetActive(true);
		}

		// Each enable starts a fresh EatMorsel loop; deactivating the object stops the coroutines
		// running on it, which ends the previous loop.
		StartCoroutine(TimeUtils.DelayOneFrame(() => {
			StartCoroutine(EatMorsel());
		}));
	}

	public void OnDisable()
	{
		if (grillSmoke != null)
		{
			grillSmoke.gameObject.SetActive(false);
		}

		if (grillFood != null)
		{
			grillFood.gameObject.SetActive(false);
		}

		if (fishingGear != null)
		{
			fishingGear.gameObject.SetActive(false);
		}
	}

	public void Update()
	{
		activityBlend = Mathf.MoveTowards(activityBlend, activityBlendTarget, Time.deltaTime * 0.25f);

		turning.normalizedTime = activityBlend;
		// The second call starts from the first call's result, so both shapings apply to the
		// turning weight.
		turning.weight = Lerp.EaseInOut(0, 1f, activityBlend, 0, 0.1f);
		turning.weight = Lerp.EaseInOut(turning.weight, 0, activityBlend, 0.9f, 0.1f);

		// Rises at 5 per second when the target is positive and falls at 1 per second, so a chord
		// change blends in within 0.2 s and fades out over 1 s.
		playingChordsWeight = Mathf.MoveTowards(playingChordsWeight, playingChordsWeightTarget, Time.deltaTime * (playingChordsWeightTarget > 0 ? 5 : 1));

		// The hold and chord clips share one weight derived from activityBlend; only chords are
		// then scaled by playingChordsWeight, so the hold pose keeps full weight between chord
		// changes.
		playingHold.weight = playingChords.weight = Lerp.Linear(0f, 1f, activityBlend, 0.4f, 0.2f);
		playingChords.weight *= playingChordsWeight;

		// The tongs shrink from scale 1 at the grill to 0 at the organ, in step with the grilling
		// weight.
		grillTongs.localScale = Vector3.one * Mathf.Lerp(1f, 0f, activityBlend);
		grilling.weight = Mathf.Lerp(1f, 0f, activityBlend);
	}

	public void UseGrill()
	{
		activityBlendTarget = 0;
	}

	public void UsePipeOrgan()
	{
		activityBlendTarget = 1;
	}

	public void OnChordChange()
	{
		// Fired by BureauMusicianSound at each time in its chordChangeTimes list.
		playingChords.normalizedSpeed = 1f;
		playingChordsWeightTarget = 1f;
	}

	public void OnChordHold()
	{
		playingChords.normalizedSpeed = 0;
		playingChordsWeightTarget = 0;
	}

	public IEnumerator EatMorsel()
	{
		while (true)
		{
			// only eat morsel when actively grilling
			if (gameObject.activeInHierarchy == false)
			{
				// Guard for when the object is inactive; otherwise the loop never ends on its own.
				break;
			}

			// Exactly 1 holds only once activityBlend is back at 0, which MoveTowards reaches
			// exactly, so no morsel is eaten during or after a switch to the organ.
			if (grilling.weight == 1f)
			{
				eatMorsel.weight = 0;
				eatMorsel.enabled = true;

				float time = 0f;

				while (true)
				{
					// At 0.2 per second, one bite takes 5 s to go from time 0 to 1.
					time = Mathf.MoveTowards(time, 1f, Time.deltaTime * 0.2f);
					eatMorsel.normalizedTime = time;
					eatMorsel.weight = Lerp.EaseInOut(0, 1f, time, 0, 0.1f);
					eatMorsel.weight = Lerp.EaseInOut(eatMorsel.weight, 0, time, 0.9f, 0.1f);

					if (time >= 1f)
					{
						break;
					}

					yield return null;
				}

				eatMorsel.enabled = false;
			}

			// The integer Range excludes its upper bound, so the pause is a whole 2 to 7 seconds.
			yield return new WaitForSeconds(Random.Range(2, 8));
		}
	}

	public IEnumerator PreComposition()
	{
		// BureauSounds lowers the inside ambience and fades the TV drone on this event.
		EventManager.TriggerEvent("before-start-pipe-organ");

		// disable cursor
		EventManager.TriggerEvent("disable-cursor");

		BureauLighting.main.StartTransition(1f, 10f);

		// The 15 s wait lets the 10 s lighting transition finish before the musician turns.
		yield return new WaitForSeconds(15f);

		// switch to playing
		UsePipeOrgan();
		// 4 s is how long Update needs to move activityBlend from 0 to 1.
		yield return new WaitForSeconds(4f);

		// register performing state
		isPerforming = true;

		// start pipe organ
		EventManager.TriggerEvent("start-pipe-organ");

		// WAITING...
		yield return new WaitForSeconds(delayBeforeRestoringActors);

		// restore cursor
		EventManager.TriggerEvent("enable-cursor");
		Actor.suppressAll = false;

		// WAITING...
		yield return new WaitForSeconds(257f - delayBeforeRestoringActors);

		// The stop comes 257 s after start-pipe-organ: delayBeforeRestoringActors plus 257 minus
		// it, for example 5 + 252. OnStopPipeOrgan on this object then starts PostComposition.
		EventManager.TriggerEvent("stop-pipe-organ");

		isPerforming = false;
	}

	public IEnumerator PostComposition()
	{
		// switch to grill 
		UseGrill();
		// Lighting is restored only after the 4 s turn back to the grill completes.
		yield return new WaitForSeconds(4f);

		BureauLighting.main.StartTransition(0f, 5f);
	}
}
