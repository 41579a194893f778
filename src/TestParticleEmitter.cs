/*
 * Emits from the attached LineParticleSystem at once, then again every three seconds in a loop.
 */
using UnityEngine;
using System.Collections;

public class TestParticleEmitter : MonoBehaviour
{
	IEnumerator Start ()
	{
		LineParticleSystem particleSystem = GetComponent<LineParticleSystem>();
		while (true)
		{
			particleSystem.Emit();
			yield return new WaitForSeconds(3.0f);
		}
	}
}
