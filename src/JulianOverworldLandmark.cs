/*
 * Shows this landmark's label when a Companion-tagged collider enters its trigger.
 */
using UnityEngine;

public class JulianOverworldLandmark : MonoBehaviour
{
	public string label;
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Companion")
		{
			JulianOverworldLabel.main.ShowLabel(label);
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other.tag == "Companion")
		{
			// Hides only its own label, so leaving one landmark keeps another's showing.
			if(JulianOverworldLabel.main.text == label)
				JulianOverworldLabel.main.HideLabel();
		}
	}
}
