/*
 * Mixes three looping bait shop sounds (tanks, radio, flashback birds) by target volume.
 * "bait-shop-start" starts all three silently and "bait-shop-end" stops them. The other events
 * only set targets, and Update eases each existing player toward its target every frame. Targets
 * are fields that persist between visits, so a new start fades toward whatever targets were last
 * set.
 */
using UnityEngine;

public class OverworldBaitShopSounds : MonoBehaviour
{
	public AudioClip tankSound;
	public AudioClip flashbackBirdSound;
	public AudioClip radioSound;
	
	private PlayingSound tankSoundPlayer;
	private PlayingSound flashbackBirdSoundPlayer;
	private PlayingSound radioSoundPlayer;
	
	private float tankSoundTargetVolume;
	private float flashbackBirdSoundTargetVolume;
	private float radioSoundTargetVolume;
	
	private void Start()
	{
		EventManager.AddEventListener("bait-shop-start", () => {
			tankSoundPlayer = AudioManager.PlayClip(tankSound, true, 0f);
			flashbackBirdSoundPlayer = AudioManager.PlayClip(flashbackBirdSound, true, 0f);
			radioSoundPlayer = AudioManager.PlayClip(radioSound, true, 0f);
		});

		EventManager.AddEventListener("bait-shop-end", () => {
			tankSoundPlayer.Stop();
			tankSoundPlayer = null;
			
			flashbackBirdSoundPlayer.Stop();
			flashbackBirdSoundPlayer = null;
			
			radioSoundPlayer.Stop();
			radioSoundPlayer = null;
		});

		EventManager.AddEventListener("bait-shop-outside", () => {
			EventManager.TriggerEvent("restore-road-sounds");
			tankSoundTargetVolume = 0f;
			radioSoundTargetVolume = 0f;
		});

		EventManager.AddEventListener("bait-shop-inside", () => {
			EventManager.TriggerEvent("fade-out-road-sounds");
			tankSoundTargetVolume = 0.1f;
			// The radio returns inside only once the named game condition holds; otherwise its
			// target keeps its previous value.
			if (GameStateManager.main.CheckCondition("asked-bait-shop-cashier-about-basketball"))
				radioSoundTargetVolume = 0.1f;
		});
		
		EventManager.AddEventListener("bait-shop-approach-tanks", () => {
			tankSoundTargetVolume = 0.25f;
			radioSoundTargetVolume = 0f;
		});
						
		EventManager.AddEventListener("bait-shop-flashback", () => {
			tankSoundTargetVolume = 0f;
			radioSoundTargetVolume = 0f;
			// Tanks and radio fade out at once, while the birds only begin fading in three seconds
			// after the flashback starts.
			StartCoroutine(TimeUtils.Delay(()=>{
				flashbackBirdSoundTargetVolume = 0.1f;
			}, 3f));
		});
		EventManager.AddEventListener("bait-shop-flashback-end", () => {
			flashbackBirdSoundTargetVolume = 0f;
			if (GameStateManager.main.CheckCondition("asked-bait-shop-cashier-about-basketball"))
				radioSoundTargetVolume = 0.1f;
			
		});

		EventManager.AddEventListener("bait-shop-radio-on", () => {
			radioSoundTargetVolume = 0.1f;
		});
	}
	
	
	
	private void Update()
	{
		// Each player is skipped while null, that is before "bait-shop-start" or after
		// "bait-shop-end".
		if (flashbackBirdSoundPlayer != null)
			flashbackBirdSoundPlayer.Volume = Mathf.Lerp(flashbackBirdSoundPlayer.Volume, flashbackBirdSoundTargetVolume, Time.deltaTime / 4f);
		if (tankSoundPlayer != null)
			tankSoundPlayer.Volume = Mathf.Lerp(tankSoundPlayer.Volume, tankSoundTargetVolume, Time.deltaTime * 4f);
		if (radioSoundPlayer != null)
			radioSoundPlayer.Volume = Mathf.Lerp(radioSoundPlayer.Volume, radioSoundTargetVolume, Time.deltaTime * 4f);
	}
}
