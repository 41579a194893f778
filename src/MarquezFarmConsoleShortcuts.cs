/*
 * Developer shortcuts that jump the farm scene to set points. Awake adds alias entries to the
 * DeveloperConsole on the same object, so that component must be there, or AddAlias throws on a
 * null console. Each skip method warps the marker or places Conway and sets the farm time at once;
 * the window and backdrop skips also suppress actors and turn off the TV through the farm. The
 * other methods drive the companion's staircase walks or the truck's cave entry through components
 * found by scene path.
 */
using UnityEngine;

public class MarquezFarmConsoleShortcuts : MonoBehaviour
{
    private DeveloperConsole console;

    public void Awake()
    {
        console = GetComponent<DeveloperConsole>();
        AddAlias("SkipToHouse", "_Console.MarquezFarmConsoleShortcuts.SkipToHouse");
        AddAlias("SkipToTop", "_Console.MarquezFarmConsoleShortcuts.SkipToTop");
        AddAlias("SkipToWindow", "_Console.MarquezFarmConsoleShortcuts.SkipToWindow");
        AddAlias("SkipToBackdrop", "_Console.MarquezFarmConsoleShortcuts.SkipToBackdrop");
        AddAlias("ShannonWalkUp", "_Console.MarquezFarmConsoleShortcuts.ShannonWalkUp");
        AddAlias("ShannonWalkDown", "_Console.MarquezFarmConsoleShortcuts.ShannonWalkDown");
        AddAlias("TuneToBarn", "MarquezFarmSignal.MarquezFarmSignal.TuneToBarn");
        AddAlias("TuneToCave", "MarquezFarmSignal.MarquezFarmSignal.TuneToCave");
        AddAlias("TruckEntersCave", "_Console.MarquezFarmConsoleShortcuts.TruckEntersCave");
        AddAlias("ShannonHelpStart", "MarquezFarmShannonHelp.MarquezFarmShannonHelp.StartHelp");
        AddAlias("ShannonHelpStop", "MarquezFarmShannonHelp.MarquezFarmShannonHelp.StopHelp");
    }

    /// <summary>
    /// Nothing checks for an existing alias of the same name, so each call appends a new entry.
    /// </summary>
    private void AddAlias(string aliasName, string aliasValue)
    {
        DeveloperConsoleAlias alias = new DeveloperConsoleAlias();
        alias.aliasName = aliasName;
        alias.aliasValue = aliasValue;
        console.aliasList.Add(alias);
    }
    
    public void SkipToHouse()
    {
        Marker.main.Warp(transform.Find("/ActorLightswitchPosition").position);
        // 0.666 is about 40/60, on the same sixtieths scale that the other skips spell out as
        // fractions.
        MarquezFarm.main.SetTimeImmediately(0.666f);
        MarquezFarmConway.main.SetInteriorLight();
        // Mobility 0 matches the value the house action sets when Conway enters.
        MarquezFarmConway.main.GetComponent<CharacterPlatformMovement>().mobility = 0f;
        MarquezFarmConway.main.transform.position = new Vector3(5.53f, 2.97f, 5.92f);
    }

    public void SkipToTop()
    {
        Marker.main.Warp(transform.Find("/TopOfHill").position);
        MarquezFarm.main.SetTimeImmediately(25f/60f);
        // Snaps the companion's character manager to Conway's transform so it starts beside him at
        // the hill top.
        transform.Find("/ShannonCompanion").GetComponent<CharacterManager>()
            .SnapTo(MarquezFarmConway.main.transform);
    }
    
    public void SkipToWindow()
    {
        Actor.suppressAll = true;
        Transform tvTarget = transform.Find("/ConwayTvPosition");
        MarquezFarm.main.SetTimeImmediately(50f/60f);
        MarquezFarm.main.DisableTv();
        MarquezFarmConway.main.SetInteriorLight();
        // The NavMeshAgent is off during the teleport so it does not pull Conway back to its own
        // position, and it is re-enabled at the TV spot.
        MarquezFarmConway.main.agent.enabled = false;
        MarquezFarmConway.main.transform.position = tvTarget.position;
        MarquezFarmConway.main.transform.rotation = tvTarget.rotation;
        MarquezFarmConway.main.agent.enabled = true;

        // The companion's TV-tuning objects are shown only when the companion flag is set;
        // SkipToBackdrop does not show them.
        if (GameStateManager.main.CheckCondition("shannon-companion"))
        {
            transform.Find("/ShannonTuningTv").gameObject.SetActive(true);
            transform.Find("/ShannonTuningTvLight").gameObject.SetActive(true);
        }
    }

    public void SkipToBackdrop()
    {
        Actor.suppressAll = true;
        Transform tvTarget = transform.Find("/ConwayTvPosition");
        // 51.33333/60 lies 1.33333 sixtieths past the window skip's 50/60.
        MarquezFarm.main.SetTimeImmediately(51.33333f/60f);
        MarquezFarm.main.DisableTv();
        MarquezFarmConway.main.SetInteriorLight();
        MarquezFarmConway.main.agent.enabled = false;
        MarquezFarmConway.main.transform.position = tvTarget.position;
        MarquezFarmConway.main.transform.rotation = tvTarget.rotation;
        MarquezFarmConway.main.agent.enabled = true;
    }

    public void ShannonWalkUp()
    {
        Marker.main.Warp(transform.Find("/ActorLightswitchPosition").position);
        
        transform.Find("/ShannonCompanion")
            .GetComponent<MarquezFarmStaircase>().WalkUp();
    }
    
    public void ShannonWalkDown()
    {
        Marker.main.Warp(transform.Find("/TopOfHill").position);
        
        transform.Find("/ShannonCompanion")
            .GetComponent<MarquezFarmStaircase>().WalkDown();
    }

    public void TruckEntersCave()
    {
        // Performs both halves of the cave entry together, tuning the signal to the cave and
        // starting the truck clip, without the timed waits of EnterKrzCoroutine.
        transform.Find("/MarquezFarmSignal").GetComponent<MarquezFarmSignal>()
            .TuneToCave();
        transform.Find("/MarquezFarmEnterKrz").GetComponent<MarquezFarmEnterKrz>()
            .TruckEntersCave();
    }
}
