/*
 * Walks the companion alongside Conway's stair moves, and wires the listeners only if
 * "shannon-companion" holds at Start. Player stair start events hide the cursor, suppress actors
 * and start the matching staircase walk. The staircase's end events then either send the companion
 * to the TV spot or hand it back to normal following, which restores actors and the cursor. Going
 * up also nudges Conway's agent half a unit along negative X after 8 seconds.
 */
using System.Collections;
using UnityEngine;

public class MarquezFarmHouseShannon : MonoBehaviour
{
    public CharacterCompanion shannon;
    public Transform standPosition;
    public Transform tvPoi;
    protected MarquezFarmStaircase staircase;

    public void Start()
    {
        staircase = shannon.GetComponent<MarquezFarmStaircase>();
        if (GameStateManager.main.CheckCondition("shannon-companion"))
        {        
            EventManager.AddEventListener("player-start-stairs-up", () => {
                GoUpStairs();
            });
            EventManager.AddEventListener("player-start-stairs-down", () => {
                GoDownStairs();
            });
            EventManager.AddEventListener("companion-end-stairs-up", () => {
                MoveToTv();
            });
            EventManager.AddEventListener("companion-end-stairs-down", () => {
                FollowConway();
            });
        }
    }

    public void GoUpStairs()
    {
        Actor.suppressAll = true;
        InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
        PauseMenu.main.defaultCursorState = MouseCursorState.Hide;
        staircase.WalkUp();
        StartCoroutine(GoUpStairsCoroutine());
    }

    public void GoDownStairs()
    {
        Actor.suppressAll = true;
        InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
        PauseMenu.main.defaultCursorState = MouseCursorState.Hide;
        staircase.WalkDown();
    }
    
    public void MoveToTv()
    {
        // The companion behaviour is turned off so it does not override the explicit look and move
        // orders.
        shannon.enabled = false;
        shannon.manager.LookAt(tvPoi);
        shannon.manager.MoveTo(standPosition, null);
        StartCoroutine(ShannonStuckWorkaround());
        // Actors and the cursor come back 4 seconds after the move starts, not when the companion
        // arrives.
        StartCoroutine(MoveToTvCoroutine());
    }

    public void FollowConway()
    {
        shannon.manager.ClearLook();
        shannon.manager.ClearMove();
        shannon.enabled = true;
        Actor.suppressAll = false;
        InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
        PauseMenu.main.defaultCursorState = MouseCursorState.GameCursor;
    }

    public IEnumerator GoUpStairsCoroutine()
    {
        yield return new WaitForSeconds(8f);
        // Targets a point 0.5 units toward negative X from Conway's current position.
        MarquezFarmConway.main.agent.SetDestination(
            MarquezFarmConway.main.transform.position - Vector3.right/2f);
    }

    public IEnumerator MoveToTvCoroutine()
    {
        yield return new WaitForSeconds(4f);
        Actor.suppressAll = false;
        InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
        PauseMenu.main.defaultCursorState = MouseCursorState.GameCursor;
    }

    public IEnumerator ShannonStuckWorkaround()
    {
        // Runs once: if the companion has covered less than one unit after a second, it is shifted
        // one unit along negative X with its agent off, then given the same look and move orders
        // again.
        Vector3 start = shannon.transform.position;
        yield return new WaitForSeconds(1f);
        if (Vector3.Distance(start, shannon.transform.position) < 1f)
        {
            shannon.manager.agent.enabled = false;
            shannon.transform.position -= Vector3.right;
            shannon.manager.agent.enabled = true;
            shannon.manager.LookAt(tvPoi);
            shannon.manager.MoveTo(standPosition, null);
        }
    }
}
