using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The receptionist walks between two endpoints. Her actor is enabled only while she stands at the
/// desk.
/// </summary>
public class BureauReceptionist : MonoBehaviour {

	public Transform enterEndpoint;
	public Transform exitEndpoint;

	public CharacterManager player;
	public Actor receptionistActor;
	public Actor bellActor;
	public List<Actor> grotesques;
	public bool receptionistAvailable = true;

	public AudioSource bellSound;

	protected CharacterManager manager;

	public void Start()
	{
		manager = GetComponent<CharacterManager>();

		// listen for events that control the receptionist
		EventManager.AddEventListener("receptionist-enter", OnEnter);
		EventManager.AddEventListener("receptionist-exit", OnExit);
		EventManager.AddEventListener("reception-ring-bell", OnBellRing);
		EventManager.AddEventListener("receptionist-goes-to-check-on-clerks", OnCheckOnClerks);
		EventManager.AddEventListener("end-receptionist-after-collapse-conversation", OnEndAfterCollapse);

		// make sure receptionist actor is disabled
		receptionistActor.suppress = true;

		// check if Conway as collapsed
		if (GameStateManager.main.CheckCondition("storage-conway-collapsed"))
		{
			// After the collapse she starts at the desk and the bell is disabled.
			manager.SnapTo(enterEndpoint);
			bellActor.suppress = true;
			receptionistActor.suppress = false;
		}
	}

	public void OnEnter()
	{
		manager.MoveTo(enterEndpoint, OnArriveAtDesk);
		manager.LookAt(player.focus);
	}

	public void OnExit()
	{
		receptionistActor.suppress = true;
		manager.ClearLook();
		manager.MoveTo(exitEndpoint, null);
	}

	public void OnArriveAtDesk()
	{
		receptionistActor.suppress = false;
	}

	public void OnBellRing()
	{
		// Only the first ring counts: the flag and the bell actor are cleared at once. The sound
		// plays at 0.5 s and "receptionist-enter" fires at 5.5 s.
		if (receptionistAvailable)
		{
			// suppress bell actor
			bellActor.suppress = true;

			receptionistAvailable = false;

			// add events to file conway missing message, enter past door to front desk
			StartCoroutine(TimeUtils.Delay(RingBell, 0.5f));
		}
	}

	/// <summary>
	/// The grotesques go off for 2 s and come back with fresh actions and the TV on. The
	/// receptionist returns after 30 s.
	/// </summary>
	public void OnCheckOnClerks()
	{
		OnExit();
		bellActor.suppress = true;

		// bring back in ~30s
		StartCoroutine(TimeUtils.Delay(OnEnter, 30f));

		// toggle grotesques off
		foreach (Actor grotesque in grotesques)
		{
			grotesque.suppress = true;
		}

		// wait 2s, toggle on
		// move away tv, change audio
		StartCoroutine(TimeUtils.Delay(() => {
			foreach (Actor grotesque in grotesques)
			{
				grotesque.suppress = false;
				grotesque.SetActions();
			}

			EventManager.TriggerEvent("tv-on");
		}, 2f));
	}

	private void OnEndAfterCollapse()
	{
		// Only after checkout: input, saving and actors are disabled, then the overworld loads 3 s
		// later.
		if (GameStateManager.main.CheckCondition("bureau-checked-out"))
		{
			EventManager.TriggerEvent("disable-cursor");
			EventManager.TriggerEvent("disable-save");
			Actor.suppressAll = true;

			// WAIT

			StartCoroutine(TimeUtils.Delay(() => {
				// WARP (tower)
				SceneChangeManager.main.LoadOverworld();
			}, 3f));
		}
	}

	private void RingBell()
	{
		// bell sfx
		bellSound.Play();

		StartCoroutine(TimeUtils.Delay(() => {
			EventManager.TriggerEvent("receptionist-enter");
		}, 5f));
	}
}
