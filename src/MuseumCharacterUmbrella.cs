using UnityEngine;

/// <summary>
/// The umbrella a character holds: opened by "umbrella-open" and closed by "umbrella-close", from the
/// umbrella buttons or the conversation data, and at start as "museum-umbrella-is-open" left it.
/// </summary>
public class MuseumCharacterUmbrella : MonoBehaviour
{
	public GameObject umbrella;
	[HideInInspector]
	public bool umbrellaEnabled;
	
	public void Start()
	{
		EventManager.AddEventListener("umbrella-open", () => {
			SetUmbrella(true);
		});
		EventManager.AddEventListener("umbrella-close", () => {
			SetUmbrella(false);
		});
		SetUmbrella(GameStateManager.main.CheckCondition("museum-umbrella-is-open"));
	}
	
	protected void SetUmbrella(bool open)
	{
		umbrellaEnabled = open;
		umbrella.SetActive(open);
	}
}
