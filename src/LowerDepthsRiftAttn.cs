/*
 * Lets a scene point one named character's point of interest at another character's focus
 * transform, or clear it, through a name lookup built in Start.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LowerDepthsRiftAttnChar
{
	public string name;
	public CharacterPointOfInterest poi;
	public Transform focus;
}

public class LowerDepthsRiftAttn : MonoBehaviour
{
	public static LowerDepthsRiftAttn main;
	
	public LowerDepthsRiftAttnChar[] characters;
	
	protected Dictionary<string, LowerDepthsRiftAttnChar> lookup;
	
	public void Awake()
	{
		if(!main)
			main = this;
	}
	
	public void Start()
	{
		lookup = new Dictionary<string, LowerDepthsRiftAttnChar>();
		
		// Add throws on a duplicate name, and Look throws on any name missing from the table.
		foreach(LowerDepthsRiftAttnChar c in characters)
			lookup.Add(c.name, c);
	}
	
	public void Look(string name, string target = null)
	{
		if(target == null)
			lookup[name].poi.poi = null;
		else
			lookup[name].poi.poi = lookup[target].focus;
	}
}
