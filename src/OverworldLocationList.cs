/*
 * After a one-frame delay, maps each named location to its transform. It then places the truck,
 * the marker and the overworld camera at the location stored in the overworld-location game
 * variable.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OverworldLocation
{
    public string name;
    public Transform transform;
}

public class OverworldLocationList : MonoBehaviour
{
    public Transform truck;
    public List<OverworldLocation> locations;
    
    private Dictionary<string, Transform> locationMap;
    
    void Start()
    {
        StartCoroutine(TimeUtils.DelayOneFrame(delegate()
		{
            locationMap = new Dictionary<string, Transform>();
            
            foreach (var loc in locations)
                locationMap.Add(loc.name, loc.transform);
            
            string locName = GameStateManager.main.GetGameVar("overworld-location").ToString();
            truck.transform.position = locationMap[locName].position;
            Marker.main.Warp(truck.transform.position);
            OverworldRoadmapCameraControl.main.SetPosition(truck.transform.position);
		}));
    }
}
