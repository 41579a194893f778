/*
 * Controls the hermit crabs. Start subscribes to two events and shows or hides the crab and actor
 * objects by the "bureau-hermit-crabs" condition; enabling also sets that condition to true. Each
 * "cycle-crab-actor" event suppresses every lounge and port actor, then 5 s later unsuppresses the
 * next one in each list through an advancing cursor. Once a list is used up, all its actors stay
 * suppressed. Update sets the crabs' global albedo to the inverse of the bureau lighting blend.
 */
using UnityEngine;
using System.Collections;

public class BureauCrabManager : MonoBehaviour
{
    public Actor[] loungeCrabActors;
    public Actor[] portCrabActors;
    
    public Transform crabTransform;
    public Transform actorTransform;

    protected int loungeCrabActorsCursor;
    protected int portCrabActorsCursor;

    public void Start()
    {
        EventManager.AddEventListener("cycle-crab-actor", OnCycleCrabActor, false);
        EventManager.AddEventListener("start-pipe-organ", EnableCrabs, false);
        
        if(!GameStateManager.main.CheckCondition("bureau-hermit-crabs"))
        {
            DisableCrabs();
        }
        else
        {
            EnableCrabs();
        }
        
        // Called once directly, so after 5 s index 0 of each list is active and both cursors stand
        // at 1.
        OnCycleCrabActor();
    }
    
    public void Update()
    {
        // A lighting blend of 0 gives full crab albedo; a blend of 1 gives black.
        Shader.SetGlobalFloat("_BureauCrabAlbedo", 1.0f - BureauLighting.main.blend);
    }
    
    public void EnableCrabs()
    {
        GameStateManager.main.SetGameVar("bureau-hermit-crabs", "true", true);

        crabTransform.gameObject.SetActive(true);
        actorTransform.gameObject.SetActive(true);
    }
    
    public void DisableCrabs()
    {
        crabTransform.gameObject.SetActive(false);
        actorTransform.gameObject.SetActive(false);
    }
    
    public void OnCycleCrabActor()
    {
        // Suppress all.
        foreach(Actor a in loungeCrabActors)
        {
            a.suppress = true;
        }
        
        foreach(Actor a in portCrabActors)
        {
            a.suppress = true;
        }

        StartCoroutine(DelayedSetCrabActor());
    }
    
    public IEnumerator DelayedSetCrabActor()
    {
        yield return new WaitForSeconds(5.0f);
    
        if(loungeCrabActors.Length > 0)
        {
            // The cursor only moves forward. With 3 lounge actors, the fourth cycle leaves every
            // lounge actor suppressed.
            if(loungeCrabActorsCursor < loungeCrabActors.Length)
            {
                loungeCrabActors[loungeCrabActorsCursor++].suppress = false;
            }
        }
        
        if(portCrabActors.Length > 0)
        {
            if(portCrabActorsCursor < portCrabActors.Length)
            {
                portCrabActors[portCrabActorsCursor++].suppress = false;
            }
        }
    }
}
