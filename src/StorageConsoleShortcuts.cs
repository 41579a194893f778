/*
 * Adds LightsOff and LightsOn aliases to the DeveloperConsole on this object, with values that
 * refer to this component's methods. Those methods find the root StorageLighting object by path
 * and switch its lights.
 */
using UnityEngine;

public class StorageConsoleShortcuts : MonoBehaviour
{
    DeveloperConsole console;

    public void Awake()
    {
        console = GetComponent<DeveloperConsole>();

        AddAlias("LightsOff", "_Console.StorageConsoleShortcuts.LightsOff");
        AddAlias("LightsOn", "_Console.StorageConsoleShortcuts.LightsOn");
    }

    private void AddAlias(string aliasName, string aliasValue)
    {
        DeveloperConsoleAlias alias = new DeveloperConsoleAlias();
        alias.aliasName = aliasName;
        alias.aliasValue = aliasValue;

        console.aliasList.Add(alias);
    }

    public void LightsOff()
    {
        // Find with a leading slash looks up from the scene root, not among this object's
        // children.
        transform.Find("/StorageLighting").GetComponent<StorageLighting>().LightsOff();
    }

    public void LightsOn()
    {
        transform.Find("/StorageLighting").GetComponent<StorageLighting>().LightsOn();
    }
}
