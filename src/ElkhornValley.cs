/*
 * On start, goes to the outro scene if the mine-complete condition holds, and to the intro scene
 * otherwise.
 */
using UnityEngine;

public class ElkhornValley : MonoBehaviour {

	public void Start () {
		if ( GameStateManager.main.CheckCondition("elkhorn-mine-complete") ) {
			SceneChangeManager.main.TravelToScene("ElkhornValleyOutro", false, false, true);
		}else{
			SceneChangeManager.main.TravelToScene("ElkhornValleyIntro", false, false, true);
		}
	}
}
