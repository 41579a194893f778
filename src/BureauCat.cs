/*
 * Deactivates its game object at start unless the "bureau-visited-and-left" condition holds.
 */
using UnityEngine;

public class BureauCat : MonoBehaviour
{
    public void Start()
    {
        if(!GameStateManager.main.CheckCondition("bureau-visited-and-left"))
        {
            gameObject.SetActive(false);
        }
    }
}
