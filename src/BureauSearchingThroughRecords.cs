/*
 * Hands Shannon's movement between the companion and a scripted walk: shannon-walk-to-boxes
 * disables the companion and moves the manager to the boxes, and shannon-return-to-logbook clears
 * that move and re-enables the companion.
 */
using UnityEngine;

public class BureauSearchingThroughRecords : MonoBehaviour {

	public CharacterManager shannonManager;
	public CharacterManager conwayManager;
	public CharacterCompanion shannonCompanion;

	public Transform lookingThroughBoxesPosition;
	public Transform logbookPosition;

	void Start()
	{
		EventManager.AddEventListener("shannon-walk-to-boxes", OnShannonWalkToBoxes);
		EventManager.AddEventListener("shannon-return-to-logbook", OnShannonReturnToLogbook);
	}

	void OnShannonWalkToBoxes()
	{
		// when set, companion will stop updating the manager's desiredMovement
		shannonCompanion.enabled = false;

		// move manager to looking through boxes
		shannonManager.MoveTo(lookingThroughBoxesPosition, null);
	}

	void OnShannonReturnToLogbook()
	{
		// Clears the scripted MoveTo before the companion takes control again.
		shannonManager.ClearMove();
		shannonCompanion.enabled = true;
	}
}
