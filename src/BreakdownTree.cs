/*
 * Animates wind in a tree. Update advances a shared clock whose speed follows slow noise, and
 * publishes that clock plus an origin and radius as global shader values. It then swings each
 * branch around its captured start rotation, scaled by the branch amplitude, the tree amplitude
 * and the noise. When an object named "Motorcycle" enters the trigger, Gust raises the amplitude
 * and the global shader amplitude, then eases both back. Start must run first, because it captures
 * the rotations and creates the noise.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BreakdownTreeBranch
{
    public Transform transform;
    
    /// <summary>
    /// A fraction of a full cycle: 0.25 shifts this branch's sway by a quarter turn (π/2 radians).
    /// </summary>
    public float phase;

    public float amplitude;
    
    [HideInInspector]
    public Quaternion initialRotation;
}

public class BreakdownTree : MonoBehaviour
{
    public BreakdownTreeBranch[] branches;
    
    public float amplitude;
    public Transform shiftOrigin;
    public float shiftRadius;
    
    [HideInInspector]
    public float time;
    
    protected Noise1 windNoise;

    public void Start()
    {
        Shader.SetGlobalFloat("_BreakdownTreeAmplitude", 1.0f);

        foreach(BreakdownTreeBranch branch in branches)
        {
            // The sway is applied as an offset from this rotation, so it never accumulates from
            // frame to frame.
            branch.initialRotation = branch.transform.localRotation;
        }
        
        windNoise = new Noise1(64);
    }
    
    public void Update()
    {        
        float noise = windNoise.Cubic(Time.time * 0.01f);
    
        time += Time.deltaTime * Lerp.Linear(5.0f, 1.0f, noise, 0.2f, 0.8f);
        
        Shader.SetGlobalFloat("_BreakdownTreeTime", time);
        Shader.SetGlobalVector("_BreakdownTreeOrigin", shiftOrigin.position);
        Shader.SetGlobalFloat("_BreakdownTreeRadius", shiftRadius);

        foreach(BreakdownTreeBranch branch in branches)
        {            
            // Used as Euler degrees. For example, branch amplitude 10, tree amplitude 1 and noise
            // 0.5 give a swing of up to 5° on each axis.
            float amount = branch.amplitude * amplitude * noise;
            float phase = Mathf.PI * 2.0f * branch.phase;
            
            // Sine on Y and cosine on Z of the same angle make the branch circle rather than rock
            // on one axis.
            Quaternion delta = Quaternion.Euler(0.0f, Mathf.Sin(time + phase) * amount, Mathf.Cos(time + phase) * amount);
            branch.transform.localRotation = branch.initialRotation * delta;
        }
    }
    
    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name == "Motorcycle")
        {
            StartCoroutine(Gust());
        }
    }
    
    protected IEnumerator Gust()
    {
        // Captured so the second loop can return amplitude to its value from before the gust.
        float initial = amplitude;
        float time = 0.0f;
        
        while(true)
        {
            // Rising at 2 per second takes 0.5 s. MoveTowards lands exactly on 1, so the equality
            // test ends the loop.
            time = Mathf.MoveTowards(time, 1.0f, Time.deltaTime * 2.0f);
        
            amplitude = Mathf.Lerp(initial, 1.0f, time);
            Shader.SetGlobalFloat("_BreakdownTreeAmplitude", Mathf.Lerp(1.0f, 3.0f, time));
            
            if(time == 1.0f)
            {
                break;
            }
            
            yield return null;
        }
        
        time = 0.0f;
        
        while(true)
        {
            // Falling at 0.25 per second makes the return take 4 s.
            time = Mathf.MoveTowards(time, 1.0f, Time.deltaTime * 0.25f);
        
            amplitude = Mathf.Lerp(1.0f, initial, time);
            Shader.SetGlobalFloat("_BreakdownTreeAmplitude", Mathf.Lerp(3.0f, 1.0f, time));

            if(time == 1.0f)
            {
                break;
            }
            
            yield return null;
        }
    }
}
