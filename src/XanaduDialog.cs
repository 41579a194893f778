/*
 * One second after start, opens the repaired conversation if the distillery-visited condition
 * holds, otherwise the glitched one. It travels to the "Hotmk" scene when "end-xanadu" fires.
 */
using UnityEngine;

public class XanaduDialog : MonoBehaviour {

	public TextAsset glitchConversation;
	public TextAsset repairedConversation;

	void Start()
	{
		StartCoroutine(TimeUtils.Delay(() => {
			TextAsset textAsset;
			if(GameStateManager.main.CheckCondition("distillery-visited-distillery")) {
				textAsset = repairedConversation;
			}
			else {
				textAsset = glitchConversation;
			}
			DialogManager.LoadAndStartConversation(textAsset, new Vector3(0.5f, 0.5f, 0.0f), 0, true, false);
			
		}, 1.0f));
		
		EventManager.AddEventListener("end-xanadu", () => {
			SceneChangeManager.main.TravelToScene("Hotmk", true, true, true);
		}, false);
	}
}
