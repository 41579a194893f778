/*
 * Trails a target from a point pulled toward the camera, easing there at smoothingRate per second.
 * It moves its sphere collider center by the same pull, so the collider stays over the target
 * itself.
 */
using UnityEngine;

[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(SphereCollider))]
public class HotmkInternActorFollower : MonoBehaviour {

    public Transform target;
    public float smoothingRate = 4.0f;
    public float towardsCameraOffset = 8.0f;
    private SphereCollider sphereCollider;
    private Vector3 initialColliderOffset;
	// Use this for initialization
	void Start () {
        sphereCollider = GetComponent<SphereCollider>();
        initialColliderOffset = sphereCollider.center;
	}
	
	// Update is called once per frame
	void Update () {
        // MoveTowards caps the pull at towardsCameraOffset, so a camera closer than that puts the
        // point right on the camera.
        Vector3 positionWithOffsetFromCamera = Vector3.MoveTowards(target.position, Camera.main.transform.position, towardsCameraOffset);
        transform.position = Vector3.Lerp(transform.position, positionWithOffsetFromCamera, Time.deltaTime * smoothingRate);
        
        // The offset is the target minus the follow point in local space, plus the original
        // center, and it eases at the same rate as the position.
        sphereCollider.center = Vector3.Lerp(sphereCollider.center, transform.InverseTransformPoint(target.position) - transform.InverseTransformPoint(positionWithOffsetFromCamera) + initialColliderOffset, Time.deltaTime * smoothingRate);
	}
}
