/*
 * Switches to the game cursor and turns every object in this hierarchy whose name starts with
 * Collider into a hidden trigger. Each such object uses its own mesh as the collider shape, so
 * each needs a MeshFilter.
 */
using UnityEngine;

public class OverworldRoadmap : MonoBehaviour
{
    public void Start()
    {
        InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
        PauseMenu.main.defaultCursorState = MouseCursorState.GameCursor;

        foreach (var transform in GetComponentsInChildren<Transform>())
        {
            if (transform.gameObject.name.StartsWith("Collider"))
            {
                MeshCollider collider = transform.gameObject.AddComponent<MeshCollider>();
                collider.sharedMesh = transform.gameObject.GetComponent<MeshFilter>().sharedMesh;
                collider.isTrigger = true;
                transform.renderer.enabled = false;
            }
        }
    }
}
