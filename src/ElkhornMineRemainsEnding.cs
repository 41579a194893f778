/*
 * When the end-of-segment event fires, travels to the valley outro scene.
 */
using UnityEngine;

public class ElkhornMineRemainsEnding : MonoBehaviour {

	private void Start () {
		EventManager.AddEventListener("elkhorn-mine-end-shannon-segment", delegate() {
			SceneChangeManager.main.TravelToScene( "ElkhornValleyOutro", false, false, true );
		});
	}


}
