/*
 * On the "use-pdp" event, stores "xanadu" as the entry point read by HotmkCharacterPositioner and
 * travels to Xanadu.
 */
using UnityEngine;

public class HotmkUsePdp : MonoBehaviour
{
	void Start()
	{
		EventManager.AddEventListener("use-pdp", () => 
			{ 
				GameStateManager.main.SetGameVar("hotmk-entry-point", "xanadu", true); 
				SceneChangeManager.main.TravelToScene("Xanadu", true, true, true);
			});
	}
}
