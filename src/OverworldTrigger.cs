/*
 * Turns a click on the map into a marker drop, and ignores the click while an actor-lock dialog is
 * active. If the agent cannot set a path to the clicked point, the drop moves to the nearest
 * vertex of the nav mesh object's mesh.
 */
using UnityEngine;

public class OverworldTrigger : MarkerTrigger
{
    public GameObject navMeshObject;
    public NavMeshAgent agent;

    private Mesh navMesh;
    protected bool dialogActive;
	
	public void Start()
	{
        navMesh = navMeshObject.GetComponent<MeshFilter>().mesh;
		Cursor.main.EnterScreenSpace();
		
        EventManager.AddEventListener("actor-lock", delegate()
		{
			dialogActive = true;
		});
		
		EventManager.AddEventListener("actor-release", delegate()
		{
			dialogActive = false;
		});
	}

	public override void OnCursorUp()
	{
		if (dialogActive)
			return;
		
		if (Actor.current != null)
		{
			Actor.current.Release();
			Marker.main.Unlock(false);
		}
		
		Vector3 position = Cursor.main.position;
		Vector3 destination = agent.destination;
		
        // SetDestination serves only as a reachability test here; the previous destination is put
        // back straight after.
        if (!agent.SetDestination(position))
        {
            position = GetNearestVertex(position);
        }
		
		agent.SetDestination(destination);
		
		cursorActive = false;
		Marker.main.Drop(position, false, true);
	}
	
	private Vector3 GetNearestVertex(Vector3 point)
	{
		// The search runs in the mesh's local space by squared distance, and the result is mapped
		// back to world space.
		point = navMeshObject.transform.InverseTransformPoint(point);

        float distance = Mathf.Infinity;
		Vector3 mapPosition = Vector3.zero;
		
		foreach (var vec in navMesh.vertices)
		{
			Vector3 diff = point - vec;
			float newDistance = diff.sqrMagnitude;
			if (newDistance < distance)
			{
				distance = newDistance;
				mapPosition = vec;
			}
		}
		
		return navMeshObject.transform.TransformPoint(mapPosition);
    }
}
