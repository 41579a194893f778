/*
 * Turns a bear's head toward something while limiting the turn. Gaze picks a random point of
 * interest every 5 to 14 whole seconds, and Watch and Unwatch override it with a given transform.
 * LateUpdate aims the head, measures its level angle from the bear's starting forward, clamps it
 * to watchTurnAngle, and smooth-damps toward it over about a second. Start reads element 0 of
 * BureauBearManager.main's points, so the manager must exist and have at least one point.
 */
using UnityEngine;
using System.Collections;

public class BureauBear : MonoBehaviour
{
    public Transform head;
    public Transform watchTarget;
    
    public Transform[] pointsOfInterest;
    
    protected Vector3 initialForward;
    protected Vector3 initialRight;
    
    public float watchTurnAngle = 45.0f;
    
    protected float dampedAngle;
    protected float angleVelocity;
    
    protected Transform pointOfInterest;
    
    public void Start()
    {
        animation.Play("BearIdle");
        // A random start time in the idle clip keeps several bears out of step.
        animation["BearIdle"].normalizedTime = Random.value;
        
        initialForward = transform.forward;
        initialRight = transform.right;
        
        pointOfInterest = BureauBearManager.main.pointsOfInterest[0];
        
        StartCoroutine(Gaze());
    }
    
    public void LateUpdate()
    {
        Transform target = watchTarget == null ? pointOfInterest : watchTarget;
    
        head.LookAt(target);
        
        Vector3 headForward = head.forward;
        headForward.y = 0.0f;
        headForward.Normalize();
        
        // Vector3.Angle is unsigned (0–180), so the side comes from the dot with the initial
        // right, and the clamp's lower bound never applies. Example: a head 60° to the left with a
        // 45° limit gives angle 45, turn -1, target -45.
        float turn = Vector3.Dot(headForward, initialRight) < 0.0f ? -1 : 1;
        float angle = Mathf.Clamp(Vector3.Angle(headForward, initialForward), -watchTurnAngle, watchTurnAngle);
        
        dampedAngle = Mathf.SmoothDamp(dampedAngle, angle * turn, ref angleVelocity, 1.0f);
        
        // This overwrites the LookAt result, so the head only turns about the vertical axis toward
        // the damped angle.
        head.forward = Quaternion.Euler(new Vector3(0.0f, dampedAngle, 0.0f)) * initialForward;
    }
    
    public void Watch(Transform t)
    {
        watchTarget = t;
    }
    
    public void Unwatch()
    {
        watchTarget = null;
    }
    
    public IEnumerator Gaze()
    {
        // A bear with no points of its own uses the manager's shared list.
        Transform[] pois = (pointsOfInterest.Length == 0) ? BureauBearManager.main.pointsOfInterest : pointsOfInterest;

        while(true)
        {
            pointOfInterest = pois[Random.Range(0, pois.Length)];
            // With the int overload the maximum is excluded, giving 5 to 14 seconds.
            yield return new WaitForSeconds(Random.Range(5, 15));
        }
    }
}
