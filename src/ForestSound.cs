/*
 * Crossfades a song and a forest ambience by the player's horizontal distance to the nearest
 * musician, divided by maxDistance. Nearer raises the song and lowers the ambience, each on a
 * squared curve clamped to its own range, and each fades at its own speed. The song's pan is set
 * by which side of that musician the player stands on.
 */
using UnityEngine;
using System.Collections.Generic;


public class ForestSound : MonoBehaviour {

    public AudioClip songClip;
    public AudioClip forestClip;

    private Transform player;
    private float maxDistanceHit = 0;

    public List<Transform> musicians;

    public float minMusicVolume;
    public float maxMusicVolume = .8f;
    public float minAmbienceVolume = .1f;
    public float maxAmbienceVolume = .6f;

    public float distance;
    public float maxDistance = 30;
    private PlayingSound songPlayer;
    private PlayingSound forestPlayer;

	private float targetForestVolume;
	private float targetSongVolume;
    private float targetPan;

    public float musicFadeSpeed = 2;
    public float ambienceFadeSpeed = .25f;

    public float panScale = 0.3f;

    // Use this for initialization
    void Start () {
        player = GameObject.FindWithTag( "Player" ).transform;

		// Both volumes start at zero, so Update fades them in.
		songPlayer = AudioManager.PlayClip( songClip, true, 1 );
		forestPlayer = AudioManager.PlayClip( forestClip, true, 1 );

		songPlayer.Volume = 0;
		forestPlayer.Volume = 0;
    }
	
	// Update is called once per frame
	void Update () {
        distance = GetNearestMusicianDistance();
        distance = distance / maxDistance;

		float e = 2f;
		// For example, a distance of 15 with maxDistance 30 gives 0.5, so both the song and the
		// ambience target 0.25, which is inside both clamps.
		targetSongVolume = Mathf.Clamp( Mathf.Pow( Mathf.Clamp(1-distance,0,1), e ), minMusicVolume, maxMusicVolume );
		targetForestVolume = Mathf.Clamp( Mathf.Pow( Mathf.Clamp(distance,0,1), e ), minAmbienceVolume, maxAmbienceVolume );

		songPlayer.Volume = Mathf.Lerp( songPlayer.Volume, targetSongVolume, Time.deltaTime * musicFadeSpeed );
		forestPlayer.Volume = Mathf.Lerp( forestPlayer.Volume, targetForestVolume, Time.deltaTime * ambienceFadeSpeed );

        // Only the song is panned, and it eases toward its target at half rate per second.
        songPlayer.source.pan = Mathf.Lerp(songPlayer.source.pan, targetPan, Time.deltaTime * .5f);
    }

    private float GetNearestMusicianDistance() 
    {
        //* Start with infinity to guarantee the first distacne returns
        float tmpDistance = Mathf.Infinity;

        foreach (Transform musician in musicians) 
        {
            // Only x is compared, so height and depth do not count.
            float newDistance = Mathf.Abs(player.position.x - musician.position.x);
            if (newDistance < tmpDistance) 
            {
                tmpDistance = newDistance;

                //* 5 is largest distance musician volume is 0 so set it to one any less than that to give it a pan effect
                if (newDistance > 5) 
                {
                    //* player is left
                    if (player.position.x < musician.position.x)
                        targetPan = -panScale;
                    else 
                        targetPan = panScale;
                } else
                {
                    targetPan = 0;
                }
            }
        }
        return tmpDistance;
    }

    /// <summary>
    /// Records the largest distance seen and logs it when q is pressed.
    /// </summary>
    private void AnalyzeDistances() 
    {
        if (distance > maxDistanceHit)
            maxDistanceHit = distance;     

        if (Input.GetKeyDown("q")) 
        {
            Debug.Log("MAX: " + maxDistanceHit);
        }
    }
}
