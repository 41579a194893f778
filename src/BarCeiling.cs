/*
 * Keeps a shared list of ceiling tiles and raises or lowers them all at once, from the 1 and 2
 * keys or from other scripts. elevated records the last direction chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarCeiling : MonoBehaviour
{
	public static BarCeiling main;
	
	public float offsetFactor;
	public float randomOffsetFactor;
	
	public Transform origin;
	[HideInInspector] public List<BarCeilingTile> tiles;
	[HideInInspector] public bool elevated;
	
	public void Awake()
	{
		// Only the first instance to wake becomes main. Tiles register with it in their Start, so
		// it must already be awake by then.
		if (!main)
		{
			main = this;
		}
	}
	
	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			Elevate();
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			Lower();
		}
	}
	
	public void Elevate()
	{
		foreach (BarCeilingTile tile in tiles)
		{
			tile.Elevate();
		}
		
		elevated = true;
	}
	
	public void Lower()
	{
		foreach (BarCeilingTile tile in tiles)
		{
			tile.Lower();
		}
		
		elevated = false;
	}
}
