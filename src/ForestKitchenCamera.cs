/*
 * Drives a cutscene camera. Start registers listeners for "advance-camera" and "hypnotize-camera"
 * and walks the two characters to their stops. Advance and Hypnotize start camera animations and
 * disable the cursor. OnTable and OnCouch stop the main animation, re-enable the cursor and start
 * a dialogue. OnHypnotizeComplete relays "hypnotize-complete", which ForestKitchenEnding waits
 * for.
 */
using UnityEngine;

public class ForestKitchenCamera : MonoBehaviour
{
	public CharacterManager shannon;
	public CharacterManager ezra;
	public Transform shannonStop;
	public Transform ezraStop;
	public TextAsset doctorConversationOne;
	public TextAsset shannonEzraConversation;
	public TextAsset doctorConversationTwo;
	public Vector3 tableConversationPosition;
	public Vector3 couchConversationPosition;
	
	/// <summary>
	/// False until OnTable has run once, so the first visit to the table plays the first doctor
	/// conversation and every later visit plays the second.
	/// </summary>
	bool hadFirstDoctorConversation;
	
	// Use this for initialization
	public void Start ()
	{
		EventManager.AddEventListener("advance-camera", Advance);
		EventManager.AddEventListener("hypnotize-camera", Hypnotize);
		shannon.MoveTo(shannonStop);
		ezra.MoveTo(ezraStop);
		Cursor.main.EnterScreenSpace();
	}
	
	public void Advance()
	{
		animation["ForestKitchenCamera"].enabled = true;
		EventManager.TriggerEvent("disable-cursor");
	}
	
	public void Hypnotize()
	{
		animation.Play("ForestKitchenCameraHypnotize");
		EventManager.TriggerEvent("disable-cursor");
	}
	
	public void OnTable()
	{
		// Disabling the state halts the camera here. The couch bodies are shown and the walking
		// characters hidden so the seated versions take their place.
		animation["ForestKitchenCamera"].enabled = false;
		transform.Find("/ShannonCouch/ShannonBody").renderer.enabled = true;
		transform.Find("/EzraCouch/EzraBody").renderer.enabled = true;
		
		shannon.gameObject.SetActive(false);
		ezra.gameObject.SetActive(false);
		
		if(!hadFirstDoctorConversation)
		{
			EventManager.TriggerEvent("enable-cursor");
			DialogManager.LoadAndStartConversation(doctorConversationOne, tableConversationPosition, 0, true);
			hadFirstDoctorConversation = true;
		}
		else
		{
			EventManager.TriggerEvent("enable-cursor");
			DialogManager.LoadAndStartConversation(doctorConversationTwo, tableConversationPosition, 0, true);
		}
	}
	
	public void OnCouch()
	{
		animation["ForestKitchenCamera"].enabled = false;
		DialogManager.LoadAndStartConversation(shannonEzraConversation, couchConversationPosition, 0, true);
		EventManager.TriggerEvent("enable-cursor");
	}

	public void OnHypnotizeComplete()
	{
		EventManager.TriggerEvent("hypnotize-complete");
	}
}
