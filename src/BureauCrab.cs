/*
 * Wanders a crab around a rectangle on the ground. Move alternates runs toward maxSpeed lasting
 * 0.5–2 s with rests of 1–5 s, and picks a new random heading before half of the runs. Update
 * eases speed toward the target, moves along direction and turns the body toward it. It also
 * animates the legs, base and shell from a clock that advances with speed, so they stop when the
 * crab stops. Clip keeps it inside xRange and zRange; touching an edge stops it and reverses its
 * direction.
 */
using UnityEngine;
using System.Collections;

public class BureauCrab : MonoBehaviour
{
    public Transform crabBase;
    public Transform crabLegs;
    public Transform crabShell;
    
    public float maxSpeed;
    
    public Vector2 zRange;
    public Vector2 xRange;
    
    protected float time;
    protected float speed;
    protected float targetSpeed;
    
    protected Vector3 direction;

    public void Start()
    {
        // Spawns at ground level at a random spot within the ranges, facing a whole-degree heading
        // from 0 to 359, and sets off that way.
        transform.position = new Vector3(Random.Range(xRange.x, xRange.y), 0.0f, Random.Range(zRange.x, zRange.y));
        transform.localEulerAngles = new Vector3(0.0f, Random.Range(0, 360), 0.0f);
        direction = transform.forward;
        
        Clip();
    }
    
    public void OnEnable()
    {
        StartCoroutine(Move());
    }
    
    public void Update()
    {
        // The clock only advances while moving, so the gait pauses at rest.
        time += Time.deltaTime * speed;
        
        // Legs spin 720° per clock unit, the base rocks ±5° twice per unit, and the shell tilts
        // between 0 and -10° on X and Y, a quarter cycle apart.
        crabLegs.localEulerAngles = new Vector3(0.0f, 0.0f, time * 360.0f * 2.0f);
        crabBase.localEulerAngles = new Vector3(Mathf.Sin(time * Mathf.PI * 4.0f) * 5.0f, 0.0f, 0.0f);
        crabShell.localEulerAngles = new Vector3((Mathf.Sin(time * Mathf.PI * 2.0f) * 0.5f + 0.5f) * -10.0f, (Mathf.Cos(time * Mathf.PI * 2.0f) * 0.5f + 0.5f) * -10.0f, 0.0f);
        
        // The step is taken before speed is updated, so each move uses the previous frame's speed.
        float amount = Time.deltaTime * speed;
        speed = Mathf.MoveTowards(speed, targetSpeed, Time.deltaTime * 5.0f);
        
        transform.position += direction * amount;
        // The facing moves by at most 10 × maxSpeed per second, so faster crabs also turn faster.
        transform.forward = Vector3.MoveTowards(transform.forward, direction, Time.deltaTime * 10.0f * maxSpeed);
        
        Clip();
    }
    
    public void Clip()
    {
        bool clip = false;
    
        Vector3 position = transform.position;
        
        if(position.z < zRange.x)
        {
            position.z = zRange.x;
            clip = true;
        }
        
        if(position.z > zRange.y)
        {
            position.z = zRange.y;
            clip = true;
        }
        
        if(position.x < xRange.x)
        {
            position.x = xRange.x;
            clip = true;
        }
        
        if(position.x > xRange.y)
        {
            position.x = xRange.y;
            clip = true;
        }
        
        if(clip)
        {
            targetSpeed = 0.0f;
            
            // Reversing sends the crab back inward while its speed eases to zero. A corner hit on
            // both axes still reverses only once.
            direction = -direction;
        }
        
        transform.position = position;
    }
    
    public IEnumerator Move()
    {
        while(true)
        {
            // Disabling the component does not stop this coroutine, so it ends itself here;
            // OnEnable starts a new one.
            if(!enabled)
            {
                break;
            }
        
            if(Random.value > 0.5f)
            {
                direction = Quaternion.Euler(0.0f, Random.value * 360.0f, 0.0f) * Vector3.forward;
            }
            
            targetSpeed = maxSpeed;
            
            yield return new WaitForSeconds(Mathf.Lerp(0.5f, 2.0f, Random.value));
            
            targetSpeed = 0.0f;
            
            yield return new WaitForSeconds(Mathf.Lerp(1.0f, 5.0f, Random.value));
        }
    }
}
