/*
 * Adds developer-console shortcuts for the bureau scene. Awake registers aliases that map short
 * command names onto this component, and each method fires a named event, fades the shared
 * lighting blend, moves the party and elevator helpers to a floor, or toggles a worker's manual
 * watching. A DeveloperConsole must be on the same object, because AddAlias writes into its alias
 * list. Scene objects are found by absolute path each time a command runs, so they must exist
 * under exactly those names.
 */
using UnityEngine;
using System.Collections;

public class BureauConsoleShortcuts : MonoBehaviour
{
    private DeveloperConsole console;
    
    public void Awake()
    {
        console = GetComponent<DeveloperConsole>();
        
        AddAlias("TriggerEvent", "_Console.BureauConsoleShortcuts.TriggerEvent");
        AddAlias("ToggleLights", "_Console.BureauConsoleShortcuts.ToggleLights");
        AddAlias("JumpToFloor", "_Console.BureauConsoleShortcuts.JumpToFloor");
        AddAlias("ResetElevator", "_Console.BureauConsoleShortcuts.ResetElevator");
        AddAlias("LulaWatch", "_Console.BureauConsoleShortcuts.LulaWatch");
        AddAlias("LulaUnwatch", "_Console.BureauConsoleShortcuts.LulaUnwatch");
        AddAlias("EnterReceptionist", "_Console.BureauConsoleShortcuts.EnterReceptionist");
        AddAlias("ExitReceptionist", "_Console.BureauConsoleShortcuts.ExitReceptionist");
        AddAlias("EnterMusician", "_Console.BureauConsoleShortcuts.EnterMusician");
        AddAlias("ExitMusician", "_Console.BureauConsoleShortcuts.ExitMusician");
        AddAlias("ActivateTV", "_Console.BureauConsoleShortcuts.ActivateTV");
        AddAlias("OrganChordChange", "_Console.BureauConsoleShortcuts.OrganChordChange");
    }
    
    private void AddAlias(string aliasName, string aliasValue)
    {
        DeveloperConsoleAlias alias = new DeveloperConsoleAlias();
        alias.aliasName = aliasName;
        alias.aliasValue = aliasValue;
        
        console.aliasList.Add(alias);
    }
    
    public void TriggerEvent(string name)
    {
        EventManager.TriggerEvent(name);
    }
    
    public void ToggleLights()
    {
        // Only an exact 0 counts as lit; any other value, including a half-finished fade, runs
        // LightsUp. Both fades start from their fixed end value, not from the current blend.
        if(BureauLighting.main.blend == 0.0f)
        {
            StartCoroutine(LightsDown());
        }
        else
        {
            StartCoroutine(LightsUp());
        }
    }
    
    public void JumpToFloor(string floor)
    {
        EventManager.TriggerEvent("activate-elevator");
    
        int i = 0;
        // int.Parse throws on text that is not an integer.
        int f = int.Parse(floor);
        
        CharacterManager conway = transform.Find("/Conway").GetComponent<CharacterManager>();
        // Each party member takes the next of the six deposit positions in order.
        CharacterManager[] party = CharacterCompanion.GetParty(conway);
        
        Transform[] positions = new Transform[6];
        Transform[] doors = new Transform[6];
        
        Transform rig = transform.Find("/CameraRig");
        Transform arrow = transform.Find("/BureauElevatorInteraction");
        BureauElevatorInteraction interaction = arrow.GetComponent<BureauElevatorInteraction>();

        // Clamped to the elevator's floor range before it is used directly as an index into doors.
        if(f < BureauElevatorFloor.Ground)
        {
            f = BureauElevatorFloor.Ground;
        }
        else if(f > BureauElevatorFloor.Top)
        {
            f = BureauElevatorFloor.Top;
        }
        
        positions[0] = transform.Find("/BureauElevatorCab/DepositPosition1");
        positions[1] = transform.Find("/BureauElevatorCab/DepositPosition2");
        positions[2] = transform.Find("/BureauElevatorCab/DepositPosition3");
        positions[3] = transform.Find("/BureauElevatorCab/DepositPosition4");
        positions[4] = transform.Find("/BureauElevatorCab/DepositPosition5");
        positions[5] = transform.Find("/BureauElevatorCab/DepositPosition6");
        
        doors[0] = transform.Find("/Bureau/ElevatorDoor1");
        doors[1] = transform.Find("/Bureau/ElevatorDoor2");
        doors[2] = transform.Find("/Bureau/ElevatorDoor3");
        doors[3] = transform.Find("/Bureau/ElevatorDoor4");
        doors[4] = transform.Find("/Bureau/ElevatorDoor5");
        doors[5] = transform.Find("/Bureau/ElevatorDoor6");
        
        foreach(CharacterManager person in party)
        {
            Vector3 pos = positions[i].position;
            // Keeps the cab's horizontal deposit spot but takes the height of the target floor's
            // door.
            pos.y = doors[f].position.y;
            
            // The NavMeshAgent is turned off for the teleport so it does not hold the old
            // position; turning it back on attaches it at the new spot.
            person.agent.enabled = false;
            person.transform.position = pos;
            person.transform.rotation = positions[i].rotation;
            person.agent.enabled = true;
            
            i++;
        }
        
        // The camera rig and the interaction arrow are lifted to the same floor height, so they
        // stay with the party.
        Vector3 rigPos = rig.position;
        rigPos.y = doors[f].position.y;
        rig.position = rigPos;
        
        Vector3 arrowPos = arrow.position;
        arrowPos.y = doors[f].position.y;
        arrow.position = arrowPos;
        
        interaction.targetFloor = f;
        interaction.SetCallActions();
        interaction.SetNavTargeting();
        
        // Snapping makes the camera jump to the new floor instead of easing there.
        transform.Find("/CameraRig/Actor").GetComponent<CameraActor>().SnapToTarget();
    }
    
    public IEnumerator LightsDown()
    {
        float time = 0.0f;
        
        while(true)
        {
            // At 0.5 per second, the fade takes two seconds.
            time += Time.deltaTime * 0.5f;
            
            BureauLighting.main.blend = Mathf.Clamp01(time);
            
            if(time >= 1.0f)
            {
                break;
            }
            
            yield return null;
        }
    }
    
    public IEnumerator LightsUp()
    {
        float time = 0.0f;
        
        while(true)
        {
            time += Time.deltaTime * 0.5f;
            
            // Runs the blend from 1 down to 0 over the same two seconds.
            BureauLighting.main.blend = Mathf.Clamp01(1.0f - time);
            
            if(time >= 1.0f)
            {
                break;
            }
            
            yield return null;
        }
    }
    
    public void LulaWatch()
    {
        BureauWorker lula = transform.Find("/BureauDeskWorkerLula").GetComponent<BureauWorker>();
        CharacterManager conway = transform.Find("/Conway").GetComponent<CharacterManager>();
        
        // Lula is marked manual while watching Conway's focus; LulaUnwatch clears the flag after
        // unwatching.
        lula.manual = true;
        lula.Watch(conway.focus);
    }
    
    public void LulaUnwatch()
    {
        BureauWorker lula = transform.Find("/BureauDeskWorkerLula").GetComponent<BureauWorker>();
        
        lula.Unwatch();
        lula.manual = false;
    }
    
    public void EnterReceptionist()
    {
        EventManager.TriggerEvent("receptionist-enter");
    }
    
    public void ExitReceptionist()
    {
        EventManager.TriggerEvent("receptionist-exit");
    }
    
    public void EnterMusician()
    {
        EventManager.TriggerEvent("musician-enter");
    }
    
    public void ExitMusician()
    {
        EventManager.TriggerEvent("musician-exit");
    }
    
    public void ActivateTV()
    {
        // Sets the receptionist-talked variable before firing "tv-on".
        GameStateManager.main.SetGameVar("two:bureau-intro-talked-to-receptionist", "true", true);
        
        EventManager.TriggerEvent("tv-on");
    }
    
    public void OrganChordChange()
    {
        EventManager.TriggerEvent("organ-chord-change");
    }
    
    public void ResetElevator()
    {
        BureauElevator.main.Reset();
    }
}
