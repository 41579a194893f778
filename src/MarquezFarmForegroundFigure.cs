/*
 * OnHalfway freezes the figure clip where it is, and OnEnd freezes it and rewinds it to the start,
 * ready for the trigger to resume it.
 */
using UnityEngine;

public class MarquezFarmForegroundFigure : MonoBehaviour
{
    protected AnimationState anim;

	public void Start()
    {
        anim = animation["MarquezFarmForegroundFigure"];
    }

    public void OnStart()
    {
    }

    public void OnHalfway()
    {
        anim.speed = 0f;
    }
    
    public void OnEnd()
    {
        anim.speed = 0f;
        anim.normalizedTime = 0f;
    }
}
