/*
 * Runs the breakdown scene's dialogue chain by listening for named events, each answered with a
 * camera change, a bike animation or a delayed conversation. The first conversation starts after 3
 * s. end-junebug-initial runs the drive-by, and end-junebug-after-passing returns to the main
 * camera. complete-aaa-call starts a wait that brings Junebug in. bike-passing-conversation-end
 * brings the bike back for the ensemble talk. start-conversation and end-conversation keep
 * dialogRunning current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BreakdownDialogSequencing : MonoBehaviour 
{
	public TextAsset initialConversation;
	public TextAsset junebugInitialConversation;
	public TextAsset afterMotorcycleConversation;
	public TextAsset junebugAfterPassingTruckConversation;
	public TextAsset ensembleConversation;
	
	public float timeToWaitBeforeJunebug = 5.0f;
	
	public List<Actor> actors;
	
	private bool waiting = false;
	private bool dialogRunning = false;

	private float waitingTimer;

	private void Start() 
	{
		Cursor.main.EnterScreenSpace();
		
		StartCoroutine(TimeUtils.Delay(() => StartFirstConversation(), 3.0f));
		
		EventManager.AddEventListener("end-junebug-initial", () => 
		{
			StartCoroutine(RunMotorcyclePassingSequence());	
		});
		
		EventManager.AddEventListener("end-junebug-after-passing", () => 
		{
			StartCoroutine(RunAfterMotorcyclePassedSequence());	
		});
		
		EventManager.AddEventListener("complete-aaa-call", () => 
		{
			waiting = true;
		});
		
		EventManager.AddEventListener("bike-passing-conversation-end", () => 
		{
			StartCoroutine(RunMotorcycleReturnSequence());	
		});
		
		EventManager.AddEventListener("start-conversation", () => {
			dialogRunning = true;
		});
		
		EventManager.AddEventListener("end-conversation", () => {
			dialogRunning = false;
			// Every actor is marked dirty each time any conversation ends.
			foreach (Actor actor in actors)
			{
				actor.SetDirty();
			}
		});
	}
	
	private void Update()
	{
		// The timer advances only while no conversation is open, so time spent in dialogue doesn't
		// count. It is never reset, so a later complete-aaa-call would fire almost at once.
		if (waiting && !dialogRunning)
		{
			waitingTimer += Time.deltaTime;
			
			if (waitingTimer > timeToWaitBeforeJunebug)
			{
				waiting = false;
				StartCoroutine(JunebugAppears());
			}
		}
	}
	
	private void StartFirstConversation()
	{
		DialogManager.LoadAndStartConversation(initialConversation, new Vector3(0.5f, 0.5f, 0.0f));
	}
	
	private IEnumerator RunMotorcyclePassingSequence()
	{
		// The drive-by is shown from the main camera. After 5 s the bike camera takes over for the
		// next conversation.
		Breakdown.main.SetMainCamera();
		
		// begin bike drive by animation
		BreakdownBike.main.DriveBy();
		
		yield return new WaitForSeconds(5.0f);
		
		Breakdown.main.SetBikeCamera();
				
		// show after truck conversation
		DialogManager.LoadAndStartConversation(junebugAfterPassingTruckConversation, new Vector3(0.5f, 0.5f, 0.0f));
	}
	
	private IEnumerator RunMotorcycleReturnSequence()
	{
		// bring the bike back
		BreakdownBike.main.PullUp();
		
		// The ensemble conversation starts 10 s after PullUp, three seconds after its 7 s
		// dismount.
		yield return new WaitForSeconds(10.0f);
				
		// show ensemble conversation
		DialogManager.LoadAndStartConversation(ensembleConversation, new Vector3(0.5f, 0.5f, 0.0f));
	}
	
	private IEnumerator RunAfterMotorcyclePassedSequence()
	{
		// Switching back to the main camera happens at once; the conversation follows 3 s later.
		Breakdown.main.SetMainCamera();
		
		yield return new WaitForSeconds(3.0f);
		
		// show after motorcycle conversation
		DialogManager.LoadAndStartConversation(afterMotorcycleConversation, new Vector3(0.5f, 0.5f, 0.0f));
	}
	
	private IEnumerator JunebugAppears()
	{
		Breakdown.main.SetBikeCamera();
		
		yield return new WaitForSeconds(5.0f);
		
		DialogManager.LoadAndStartConversation(junebugInitialConversation, new Vector3(0.5f, 0.5f, 0.0f));
	}
}
