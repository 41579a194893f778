/*
 * Plays a riding pose and, when the 3 key is pressed, a timed dismount. Awake keeps the first
 * instance as the static main. Start raises both clips to animation layer 50 and caches the
 * CharacterManager. The dismount coroutine unparents the object and hands it back to navigation
 * toward dismountPosition, then blends the animations out.
 */
using UnityEngine;
using System.Collections;

public class BreakdownJunebug : MonoBehaviour
{
    static public BreakdownJunebug main;
    
    public Transform dismountPosition;
    
    protected CharacterManager manager;
    
    public void Awake()
    {
        if(!main)
        {
            main = this;
        }
    }
    
    public void Start()
    {
        // In legacy animation a higher layer wins over lower ones, so these clips override
        // anything on the default layer.
        animation["BreakdownJunebugRiding"].layer = 50;
        animation["BreakdownJunebugDismount"].layer = 50;

        manager = GetComponent<CharacterManager>();
    }
    
    public void LateUpdate()
    {
        if(Input.GetKeyDown(KeyCode.Alpha3))
        {
            Dismount();
        }
    }
    
    public void Dismount()
    {
        animation.CrossFade("BreakdownJunebugDismount");
        StartCoroutine(DismountCoroutine());
    }
    
    public IEnumerator DismountCoroutine()
    {
        // The 2.25 s wait lets the dismount clip play while still parented; the whole sequence
        // takes 2.25 + 0.25 + 0.25 = 2.75 s.
        yield return new WaitForSeconds(2.25f);
        
        transform.parent = null;
        
        manager.agent.enabled = true;        
        manager.MoveTo(dismountPosition, null);

        yield return new WaitForSeconds(0.25f);
        
        animation["BreakdownJunebugRiding"].enabled = false;

        animation.Blend("BreakdownJunebugDismount", 0.0f, 0.25f);

        yield return new WaitForSeconds(0.25f);
        
        animation["BreakdownJunebugDismount"].enabled = false;
    }
}
