/*
 * Turns cursor input into the bird's destination. Presses hide the marker, drags and releases move
 * the target transform and send the bird to it, and a press held past half a second enters cursor
 * screen space. Actor lock and release events set suppress, which blocks all of this.
 */
using UnityEngine;

public class JulianOverworldTrigger : MonoBehaviour
{
	public static JulianOverworldTrigger main;
	
	public Transform target;
	public JulianOverworldBird bird;
	public JulianOverworldMarker marker;
	public bool forceScreenSpace;
	
	[HideInInspector]
	public bool suppress;
	
	protected bool haveCursor;
	protected bool cursorActive;
	protected float cursorTimeout;
	
	public void Awake()
	{
		if(!main)
			main = this;
	}
	
	public void Start()
	{
		EventManager.AddEventListener("actor-lock", OnActorLock, false);
		EventManager.AddEventListener("actor-release", OnActorRelease, false);
		
		if(forceScreenSpace)
			Cursor.main.EnterScreenSpace();
	}
	
	public void SetTarget(Vector3 position, bool hitTarget = false)
	{
		// Places the target and the marker at the cursor's current position.
		target.position = marker.transform.position = Cursor.main.position;
		
		if(hitTarget)
		{
			bird.HitTarget();
		}
		else
		{
			bird.ClearTarget();
		}
	}
	
	public void OnActorLock()
	{
		suppress = true;
	}
	
	public void OnActorRelease()
	{
		suppress = false;
	}
	
	public void OnCursorOver()
	{
		// haveCursor holds only until this frame's LateUpdate clears it, so drags steer the bird
		// only while the cursor is reported over the trigger.
		haveCursor = true;
	}
	
	public void OnCursorDrag()
	{
		if(!suppress && haveCursor)
		{
			target.position = Cursor.main.position;
			bird.HitTarget();
		}
	}
	
	public void OnCursorDown()
	{
		if(!suppress)
		{
			cursorActive = true;
			cursorTimeout = 0.5f;
			marker.hidden = true;
			target.position = Cursor.main.position;
		}
	}
	
	public void OnCursorUp()
	{
		if(!suppress)
		{
			cursorActive = false;
		
			if(!forceScreenSpace)
				Cursor.main.ExitScreenSpace();
			
			marker.hidden = false;
			target.position = marker.transform.position = Cursor.main.position;
			bird.HitTarget();
		}
	}
	
	public void Update()
	{
		if(!suppress)
		{
			if(cursorActive)
			{
				if(!Cursor.main.screenSpace)
				{
					cursorTimeout = Mathf.MoveTowards(cursorTimeout, 0, Time.deltaTime);
					
					// When forceScreenSpace is set, Start has already entered screen space and
					// release never leaves it.
					if(cursorTimeout == 0 && !forceScreenSpace)
						Cursor.main.EnterScreenSpace();
				}
			}
		}
	}
	
	public void LateUpdate()
	{
		haveCursor = false;
	}
}
