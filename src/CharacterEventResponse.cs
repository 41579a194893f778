/*
 * Ties a named game event to one action on the owning character: moving, looking, following,
 * setting mobility, or clearing one of these. Bind must run first, because it stores the listener
 * and its CharacterManager and registers the handler. A triggered event is ignored while the
 * character is inactive or the listener is disabled.
 */
using UnityEngine;

[System.Serializable]
public class CharacterEventResponse {
	public string eventName;
	public CharacterEventResponseType type;
	public GameObject target;
	
	protected CharacterEventListener listener;
	protected CharacterManager manager;
	
	public void Bind(CharacterEventListener l) {
		listener = l;
		manager = listener.GetComponent<CharacterManager>();
		EventManager.AddEventListener(eventName, OnEventTriggered);
	}
	
	public void OnEventTriggered() {
		if (manager.gameObject.activeInHierarchy && listener.enabled) {
			Dispatch();
		}
	}
	
	public void Dispatch() {
		switch (type) {
		case CharacterEventResponseType.MoveTo: DispatchMoveTo(); break;
		case CharacterEventResponseType.LookAt: DispatchLookAt(); break;
		case CharacterEventResponseType.Follow: DispatchFollow(); break;
		case CharacterEventResponseType.WalkOnly: DispatchWalkOnly(); break;
		
		case CharacterEventResponseType.ClearMove: DispatchClearMove(); break;
		case CharacterEventResponseType.ClearLook: DispatchClearLook(); break;
		case CharacterEventResponseType.ClearFollow: DispatchClearFollow(); break;
		case CharacterEventResponseType.ClearWalkOnly: DispatchClearWalkOnly(); break;
		}
	}
	
	public void DispatchMoveTo() {
		manager.MoveTo(target.GetComponent<Transform>(), null);
	}
	
	/// <summary>
	/// Looking at another character aims at its focus transform rather than its root transform.
	/// </summary>
	public void DispatchLookAt() {
		Transform transform;
		CharacterManager character = target.GetComponent<CharacterManager>();
		if (character != null) {
			transform = character.focus;
		} else {
			transform = target.GetComponent<Transform>();
		}
		manager.LookAt(transform);
	}
	
	public void DispatchFollow() {
		manager.Follow(target.GetComponent<CharacterManager>());
	}
	
	/// <summary>
	/// Sets mobility to 0. The matching undo is the ClearMobility call in DispatchClearWalkOnly.
	/// </summary>
	public void DispatchWalkOnly() {
		manager.SetMobility(0);
	}
	
	public void DispatchClearMove() {
		manager.ClearMove();
	}
	
	public void DispatchClearLook() {
		manager.ClearLook();
	}
	
	public void DispatchClearFollow() {
		manager.ClearFollow();
	}
	
	public void DispatchClearWalkOnly() {
		manager.ClearMobility();
	}
}
