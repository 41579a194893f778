/*
 * Runs the interception conversation whenever the player enters this trigger while
 * bureau-intercepted-by-rick doesn't hold, then a runaround in which events leave exactly one of
 * four actors active. Start suppresses rebeccaActor, edActor and ellenActor, suppresses lulaActor
 * only while that condition doesn't hold, and shows rickWorker only until it holds. The end of the
 * conversation releases global suppression, unlocks the player, disables saving and activates
 * Rebecca. The Lula conversation events turn lulaWorker toward conwayLookTarget and back.
 */
using UnityEngine;

public class BureauRickInterception : MonoBehaviour {

	public BureauStandingWorker rickWorker;
	public TextAsset conversationXmlFile;

	public Actor rebeccaActor;
	public Actor edActor;
	public Actor ellenActor;
	public Actor lulaActor;

	public BureauSittingWorker lulaWorker;
	public Transform conwayLookTarget;

	public BureauWorkerTrigger watchTrigger;

	private void Start()
	{
		// listen for dialog node exit events
		EventManager.AddEventListener("end-rick-interception-conversation", () => {
			Actor.suppressAll = false;
			Marker.main.Unlock(false);
			EventManager.TriggerEvent("disable-save");
			OnActivateRebecca();
		});

		// actors are toggled when dialog nodes set game vars
		watchTrigger.suppress = true;
		rebeccaActor.suppress = true;
		edActor.suppress = true;
		ellenActor.suppress = true;

		if (!GameStateManager.main.CheckCondition("bureau-intercepted-by-rick"))
		{
			lulaActor.suppress = true;
		}

		// check if rick should still be there - event hides him
		if (!GameStateManager.main.CheckCondition("bureau-intercepted-by-rick"))
		{
			rickWorker.gameObject.SetActive(true);
		}
		else
		{
			// disable rick watcher
			rickWorker.gameObject.SetActive(false);
		}

		// listen for each rebecca-ed-ellen-lula actor's responsibility
		EventManager.AddEventListener("bureau-runaround-ed", OnActivateEd);
		EventManager.AddEventListener("bureau-runaround-rebecca", OnActivateRebecca);
		EventManager.AddEventListener("bureau-runaround-ellen", OnActivateEllen);
		EventManager.AddEventListener("bureau-runaround-lula", OnActivateLula);

		// listen for dialog nodes that put lula into her pose
		EventManager.AddEventListener("bureau-start-lula-conversation", OnStartLulaConversation);
		EventManager.AddEventListener("bureau-end-lula-conversation", OnEndLulaConversation);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && !GameStateManager.main.CheckCondition("bureau-intercepted-by-rick"))
		{
			// Set directly rather than through Watch, so Rick turns at once instead of after
			// Watch's random 0.1 to 3 s delay.
			rickWorker.watchTarget = other.transform;
			rickWorker.isWatching = true;

			// spawn dialog
			DialogManager.LoadAndStartConversation(conversationXmlFile, rickWorker.transform.position + new Vector3(0f, 3.5f, 0f), 0, false, false);
			// Both stay in force until end-rick-interception-conversation releases them.
			Actor.suppressAll = true;
			Marker.main.Lock();
		}
	}

	/// <summary>
	/// Each OnActivate handler suppresses the other three of the four runaround actors, so only one
	/// is available at a time.
	/// </summary>
	private void OnActivateRebecca()
	{
		edActor.suppress = true;
		ellenActor.suppress = true;
		lulaActor.suppress = true;
		rebeccaActor.suppress = false;
	}

	private void OnActivateEd()
	{
		rebeccaActor.suppress = true;
		ellenActor.suppress = true;
		lulaActor.suppress = true;
		edActor.suppress = false;
	}

	private void OnActivateEllen()
	{
		edActor.suppress = true;
		rebeccaActor.suppress = true;
		lulaActor.suppress = true;
		ellenActor.suppress = false;
	}

	private void OnActivateLula()
	{
		edActor.suppress = true;
		ellenActor.suppress = true;
		rebeccaActor.suppress = true;
		lulaActor.suppress = false;
	}

	private void OnStartLulaConversation()
	{
		// BureauSittingWorker applies the new target after a random 0.1 to 3 s delay.
		lulaWorker.Watch(conwayLookTarget);
	}

	private void OnEndLulaConversation()
	{
		EventManager.TriggerEvent("enable-save");

		// suppress trigger
		watchTrigger.suppress = true;
		// Cancels a watch that is still pending, or sends Lula back to her default target after a
		// random delay.
		lulaWorker.Unwatch();
	}
}
