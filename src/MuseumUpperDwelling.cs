/*
 * Switches a dwelling between phases, each a labelled group of GameObjects, by deactivating the
 * old group and activating the new one. Start shows phase 0. NextPhase steps forward once per
 * qualifying visit, and SetPhase jumps by label or index. Each change sends "OnDwellingPhase" with
 * the new label to this GameObject's components. A visit counts when MuseumUpperDwellingVisit sets
 * recentVisit and the main camera then leaves this trigger.
 */
using UnityEngine;

[System.Serializable]
public class MuseumUpperDwellingPhase
{
	public string label;
	public GameObject[] gameObjects;
}

public class MuseumUpperDwelling : MonoBehaviour
{
	public MuseumUpperDwellingPhase[] phases;
	
	[HideInInspector]
	public int phaseIndex;
	[HideInInspector]
	public bool recentVisit;
	
	public void Start()
	{
		// Later phases are hidden before phase 0 is shown, so an object listed in both ends up
		// active.
		for (int i = 1; i < phases.Length; i++) {
			MuseumUpperDwellingPhase phase = phases[i];
			foreach (GameObject gameObject in phase.gameObjects)
				gameObject.SetActive(false);
		}
		MuseumUpperDwellingPhase currentPhase = phases[0];
		foreach (GameObject gameObject in currentPhase.gameObjects)
			gameObject.SetActive(true);
	}
	
	public void NextPhase()
	{
		// Stays on the last phase rather than wrapping back to the first.
		if (phaseIndex == phases.Length - 1)
			return;
		
		MuseumUpperDwellingPhase currentPhase = phases[phaseIndex];
		foreach (GameObject gameObject in currentPhase.gameObjects)
			gameObject.SetActive(false);
		
		phaseIndex = (phaseIndex + 1) % phases.Length;
		currentPhase = phases[phaseIndex];
		// Here gameObject is still this component's own object; inside the following loop the name
		// refers to the loop variable.
		gameObject.SendMessage("OnDwellingPhase", currentPhase.label, SendMessageOptions.DontRequireReceiver);
		foreach (GameObject gameObject in currentPhase.gameObjects)
			gameObject.SetActive(true);
	}
	
	public void SetPhase(string name)
	{
		MuseumUpperDwellingPhase nextPhase = null;
		// Every phase whose label differs is hidden; if none matches, all phases end hidden,
		// phaseIndex keeps its old value and no message is sent.
		foreach (MuseumUpperDwellingPhase phase in phases) {
			if (phase.label == name)
				nextPhase = phase;
			else {
				foreach (GameObject gameObject in phase.gameObjects)
					gameObject.SetActive(false);
			}
		}
		if (nextPhase != null) {
			phaseIndex = System.Array.IndexOf(phases, nextPhase);
			gameObject.SendMessage("OnDwellingPhase", nextPhase.label, SendMessageOptions.DontRequireReceiver);
			foreach (GameObject gameObject in nextPhase.gameObjects)
				gameObject.SetActive(true);
		}
	}
	
	public void SetPhase(int index)
	{
		MuseumUpperDwellingPhase nextPhase = null;
		for (int i = 0; i < phases.Length; i++) {
			MuseumUpperDwellingPhase phase = phases[i];
			// Works like the label overload, but an index outside 0..Length-1 hides every phase.
			if (i == index)
				nextPhase = phase;
			else {
				foreach (GameObject gameObject in phase.gameObjects)
					gameObject.SetActive(false);
			}
		}
		if (nextPhase != null) {
			phaseIndex = index;
			gameObject.SendMessage("OnDwellingPhase", nextPhase.label, SendMessageOptions.DontRequireReceiver);
			foreach (GameObject gameObject in nextPhase.gameObjects)
				gameObject.SetActive(true);
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		// Advances once per visit; clearing the flag means leaving again without a new visit does
		// nothing.
		if (other.tag == "MainCamera" && recentVisit) {
			NextPhase();
			recentVisit = false;
		}
	}
}
