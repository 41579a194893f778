/*
 * Holds the shared points of interest and the bear list. When an object tagged Player enters the
 * trigger, every listed bear watches that player's CharacterManager focus; on exit they all go
 * back to gazing. Awake keeps the first instance as main.
 */
using UnityEngine;

public class BureauBearManager : MonoBehaviour
{
    static public BureauBearManager main;
    
    public BureauBear[] bears;
    
    public Transform[] pointsOfInterest;
    
    public void Awake()
    {
        if(!main)
        {
            main = this;
        }
    }
    
    public void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            foreach(BureauBear bear in bears)
            {
                bear.Watch(other.GetComponent<CharacterManager>().focus);
            }
        }
    }
    
    public void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            foreach(BureauBear bear in bears)
            {
                bear.Unwatch();
            }
        }
    }
}
