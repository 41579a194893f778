/*
 * On the enter-mine event, suppresses all actors and travels to the mine portal scene.
 */
using UnityEngine;

public class ElkhornValleyIntro : MonoBehaviour {

	public void Start () {
		EventManager.AddEventListener("elkhorn-valley-enter-mine", delegate() {
			Actor.suppressAll = true;
			SceneChangeManager.main.TravelToScene("ElkhornMinePortal", false, false, true);
		});
	}

}
