/*
 * Starts the crash conversation a frame after start and, on its end event, disables the cursor and
 * travels to JulianOverworld.
 */
using UnityEngine;

public class JulianCrashRecovery : MonoBehaviour
{
	public TextAsset conversation;

	void Start()
	{
		StartCoroutine(TimeUtils.DelayOneFrame(() =>
			{
				DialogManager.LoadAndStartConversation(conversation, new Vector3(0.5f, 0.5f, 0f), 0, true, true);
			}));

		EventManager.AddEventListener("end-julian-crash-conversation", OnEndConversation);
	}

	void OnEndConversation()
	{
		EventManager.TriggerEvent("disable-cursor");
		SceneChangeManager.main.TravelToScene("JulianOverworld", false, false, true);
	}
}
