/*
 * Deactivates its game object at start unless the game state meets the condition set in the
 * inspector.
 */
using UnityEngine;

public class BureauCarrington : MonoBehaviour
{
    public string condition;

    void Start()
    {
        if(GameStateManager.main.CheckCondition(condition) == false)
        {
            gameObject.SetActive(false);
        }
    }
}
