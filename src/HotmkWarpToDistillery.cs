/*
 * On the "warp-to-distillery" event, stores "donald" as the entry point, which
 * HotmkCharacterPositioner maps to its donald spot, then travels to the Distillery scene.
 */
using UnityEngine;

public class HotmkWarpToDistillery : MonoBehaviour
{
	void Start()
	{
		EventManager.AddEventListener("warp-to-distillery", WarpToDistillery);
	}

	void WarpToDistillery()
	{
		GameStateManager.main.SetGameVar("hotmk-entry-point", "donald", true);
		SceneChangeManager.main.TravelToScene("Distillery", true, true, true);
	}
}
