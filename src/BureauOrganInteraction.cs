/*
 * Moves the view between a balcony and the organ. Entering the trigger offers the organActors.
 * observe-organ locks the player and blends the camera over 5 s; after 6 s it offers the
 * balconyActors and fires viewing-organ, which BureauMusician handles. return-to-balcony reverses
 * these steps. Actor.suppressAll is raised on observe and dropped on return.
 */
using UnityEngine;

using System.Collections;

public class BureauOrganInteraction : MonoBehaviour {

	public Actor[] organActors;
	public Actor[] balconyActors;

	[HideInInspector] public bool atOrgan;

	public void Start()
	{
		foreach (Actor actor in organActors)
		{
			actor.suppress = true;
		}

		foreach (Actor actor in balconyActors)
		{
			actor.suppress = true;
		}

		// listen for "observe organ" and "leave observing organ" events, move to/from location
		EventManager.AddEventListener("observe-organ", OnObserveOrgan);
		EventManager.AddEventListener("return-to-balcony", OnReturnToBalcony);
	}

	/// <summary>
	/// Reacts to any collider, without looking at its tag.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		// unsuppress organ actors
		foreach(Actor actor in organActors)
		{
			actor.suppress = false;
		}
	}

	public void OnTriggerExit(Collider other)
	{
		// suppress both actor sets
		foreach(Actor actor in organActors)
		{
			actor.suppress = true;
		}

		foreach (Actor actor in balconyActors)
		{
			actor.suppress = true;
		}
	}

	public void OnObserveOrgan()
	{
		Actor.suppressAll = true;
		StartCoroutine(MoveToOrgan());
	}

	public void OnReturnToBalcony()
	{
		Actor.suppressAll = false;
		StartCoroutine(MoveToBalcony());
	}

	public IEnumerator MoveToOrgan()
	{
		// lock player
		Marker.main.Lock();

		// suppress observe
		foreach (Actor actor in organActors)
		{
			actor.suppress = true;
		}

		// move camera
		CameraRig.main.Blend("Organ", 1f, 5f);

		// One second beyond the 5 s camera blend, so the return option appears only after the view
		// has arrived.
		yield return new WaitForSeconds(6f);

		// unsuppress return
		foreach (Actor actor in balconyActors)
		{
			actor.suppress = false;
		}

		// suppressAll is still raised at this point; BureauMusician.OnViewingOrgan releases it,
		// either at once or after the performance starts.
		EventManager.TriggerEvent("viewing-organ");
	}

	public IEnumerator MoveToBalcony()
	{
		// suppress return
		foreach (Actor actor in balconyActors)
		{
			actor.suppress = true;
		}

		// move camera
		CameraRig.main.Blend("Organ", 0f, 5f);

		yield return new WaitForSeconds(6f);

		// unsuppress observe
		foreach (Actor actor in organActors)
		{
			actor.suppress = false;
		}

		Marker.main.Unlock(false);
	}

}
