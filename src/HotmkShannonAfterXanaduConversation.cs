/*
 * Starts a conversation a frame after start, and only while the combined Xanadu/Shannon condition
 * holds.
 */
using UnityEngine;

public class HotmkShannonAfterXanaduConversation : MonoBehaviour
{
	public TextAsset conversation;

	void Start()
	{
		if(GameStateManager.main.CheckCondition("xanadu-played-full+!hotmk-talked-to-shannon-after-xanadu"))
		{
			StartCoroutine(TimeUtils.DelayOneFrame(RunConversation));
		}
	}

	void RunConversation()
	{
		DialogManager.LoadAndStartConversation(conversation, new Vector3(0.5f, 0.5f, 0), 0, true, false);
	}
}
