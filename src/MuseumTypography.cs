/*
 * Chooses which prefabs GUIManager uses to render dialog text and its buttons. Start installs the
 * default pair and listens for the event named by ezraEventName, which switches both to the ezra
 * pair; nothing here switches them back.
 */
using UnityEngine;

public class MuseumTypography : MonoBehaviour
{
	public string ezraEventName;
	public GameObject defaultTextRendererPrefab;
	public GameObject defaultTextRendererButtonPrefab;
	public GameObject ezraTextRendererPrefab;
	public GameObject ezraTextRendererButtonPrefab;
	
	public void Start()
	{
		EventManager.AddEventListener(ezraEventName, OnTalkToEzra);
		GUIManager.instance.dialogTextRendererPrefab = defaultTextRendererPrefab;
		GUIManager.instance.dialogTextRendererButtonPrefab = defaultTextRendererButtonPrefab;		
	}

	public void OnTalkToEzra()
	{
		GUIManager.instance.dialogTextRendererPrefab = ezraTextRendererPrefab;
		GUIManager.instance.dialogTextRendererButtonPrefab = ezraTextRendererButtonPrefab;		
	}
}
