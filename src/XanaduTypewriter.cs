/*
 * Animates a typewriter from typing events: each character advances a column, jolts the page and
 * presses a random key; a carriage return resets the column and advances the row. Update smooths
 * carriage and paper toward the current column and row, decays the jolt, and lets pressed keys
 * spring back.
 */
using UnityEngine;

public class XanaduTypewriter : MonoBehaviour {

	public Transform typewriter;
	
	public Transform carriage;
	public Transform paper;
	public Transform keys;
	
	public float carriageExtent;
	public int maxColumns;

	protected int row;
	protected int column;

	protected float columnWidth;
	protected float columnPosition;
	protected float columnPositionVelocity;

	protected float rowHeight;
	protected float rowPosition;
	protected float rowPositionVelocity;

	protected float pageTilt;
	protected float pageJolt;
	protected float pageJoltVelocity;

	protected Transform[] allKeys;

	public void Start()
	{
		row = 0;
		column = 0;

		if (maxColumns == 0)
			maxColumns = DialogManager.MAX_COLUMNS;

		rowHeight = 0.0625f;
		// The carriage travels from -carriageExtent to +carriageExtent; e.g. an extent of 0.5 over
		// 40 columns gives columns 0.025 wide.
		columnWidth = carriageExtent * 2.0f / maxColumns;

		allKeys = new Transform[keys.childCount];
		int i = 0;
		foreach(Transform key in keys)
		{
			allKeys[i++] = key;
		}
		
		// Typing is driven externally by these events; in console mode the V and Return keys
		// trigger the same handlers.
		EventManager.AddEventListener("typewriter-on-key", OnTypeCharacter, false);
		EventManager.AddEventListener("typewriter-on-return", OnCarriageReturn, false);
	}
	
	public void Update()
	{
		float colX = (float)column * columnWidth;
		float rowX = (float)row * rowHeight;
	
		// Column movement is capped at speed 2 so long jumps, such as a return, glide rather than
		// snap.
		columnPosition = Mathf.SmoothDamp(columnPosition, colX, ref columnPositionVelocity, 0.1f, 2.0f);
		rowPosition = Mathf.SmoothDamp(rowPosition, rowX, ref rowPositionVelocity, 0.1f);

		pageJolt = Mathf.SmoothDamp(pageJolt, 0.0f, ref pageJoltVelocity, 0.2f);

		carriage.localPosition = new Vector3(columnPosition - carriageExtent, 0, 0);

		// pageJolt decays toward 0 over about 0.2 s, so the stretch and tilt set by a keypress
		// fade out.
		paper.localScale = new Vector3(1, 1, Mathf.Lerp(1.0f, 1.1f, pageJolt));
		paper.localEulerAngles = new Vector3(0, Mathf.Lerp(-1.0f, 1.0f, pageTilt) * pageJolt, 0);
		
		typewriter.localPosition = new Vector3(Mathf.Lerp(-0.005f, 0.005f, pageTilt) * pageJolt, 0, 0);
		typewriter.localEulerAngles = new Vector3(0, Mathf.Lerp(-0.25f, 0.25f, pageTilt) * pageJolt, 0);

		// The paper's texture scrolls by rowPosition; each row moves it by 0.0625, 1/16 of the
		// texture.
		paper.renderer.material.mainTextureOffset = new Vector2(0, -rowPosition);
		
		if(GameSettings.main.console)
		{
			if(Input.GetKeyDown(KeyCode.V))
			{
				OnTypeCharacter();
			}
			if(Input.GetKeyDown(KeyCode.Return))
			{
				OnCarriageReturn();
			}
		}

		// move keys back into place
		foreach(Transform key in allKeys)
		{
			// A key pressed to z=-0.06 returns at 0.4 units per second, taking about 0.15 s.
			key.localPosition = new Vector3(0, 0, Mathf.MoveTowards(key.localPosition.z, 0, Time.deltaTime*0.4f));
		}
	}
	
	public void OnTypeCharacter()
	{
		pageTilt = Random.value * 2.0f - 1.0f;
		pageJolt = 0.5f;

		// advance carriage
		column++;
		// Hitting maxColumns triggers an automatic carriage return, which resets the column to 0.
		if(column == maxColumns)
		{
			OnCarriageReturn();
		}

		// depress key
		Transform key;
		// About 15% of presses use the last child key; otherwise the index comes from Random.value
		// scaled by Length-1.
		if(Random.value > 0.85f)
		{
			key = allKeys[allKeys.Length - 1];
		}
		else
		{
			key = allKeys[(int)(Random.value * (allKeys.Length - 1))]; // can't use allKeys[allKeys.Length - 1]
		}
		key.localPosition = new Vector3(0, 0, -0.06f);
	}

	public void OnCarriageReturn()
	{
		// kick page
		pageTilt = Random.value * 2.0f - 1.0f;
		// A return gives the strongest jolt, 1 compared with 0.5 for a character.
		pageJolt = 1.0f;
		
		// return carriage
		column = 0;
		
		// advance paper
		row += 1;
		
	}
}
