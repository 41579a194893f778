/*
 * Places Conway at one of four spots when the scene starts. The spot comes from the
 * "hotmk-entry-point" game variable, or from debugPosition when debug is set. Every move snaps the
 * character first and then, one frame later, snaps the camera.
 */
using UnityEngine;

public class HotmkCharacterPositioner : MonoBehaviour
{
	public enum DebugPosition
	{
		BrokenBridge,
		FixedBridge,
		Donald,
		Xanadu
	}

	public Transform conway;
	public Transform brokenBridge;
	public Transform fixedBridge;
	public Transform donald;
	public Transform xanadu;
	public bool debug;
	public DebugPosition debugPosition;

	void Start()
	{
		if(debug)
		{
			SetPositionFromDebug();
			return;
		}

		// HotmkUsePdp writes "xanadu" and HotmkWarpToDistillery writes "donald" here before
		// leaving the scene.
		string entryPoint = GameStateManager.main.GetGameVar("hotmk-entry-point").ToString();

		switch(entryPoint)
		{
			case "broken-bridge":
			MoveTo(brokenBridge);
			break;

			case "fixed-bridge":
			MoveTo(fixedBridge);
			break;

			case "donald":
			MoveTo(donald);
			break;

			case "xanadu":
			MoveTo(xanadu);
			break;

			// by default, entrance point
			default:
			MoveTo(brokenBridge);
			break;
		}
	}

	void MoveTo(Transform t)
	{
		// warp
		conway.GetComponent<CharacterManager>().SnapTo(t);

		// delay so camera can catch up
		StartCoroutine(TimeUtils.DelayOneFrame(HotmkCamera.main.SnapToPlayer));
	}

	private void SetPositionFromDebug()
	{
		// warp
		switch(debugPosition)
		{
			case DebugPosition.BrokenBridge:
			MoveTo(brokenBridge);
			break;

			case DebugPosition.FixedBridge:
			MoveTo(fixedBridge);
			break;

			case DebugPosition.Donald:
			MoveTo(donald);
			break;

			case DebugPosition.Xanadu:
			MoveTo(xanadu);
			break;
		}
	}
}
