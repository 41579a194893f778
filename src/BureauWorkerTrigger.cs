using UnityEngine;


/// <summary>
/// Turns its clerks to the player while the player is inside, until the visit has lasted visitTime.
/// Clerks set to manual are left alone.
/// </summary>
public class BureauWorkerTrigger : MonoBehaviour
{
	public BureauWorker[] workers;
	public float visitTime = 10f;

	[HideInInspector] public bool suppress;

	protected bool visiting;
	protected float visitStart;

	public void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && !suppress)
		{
			visiting = true;
			visitStart = Time.time;

			foreach (BureauWorker worker in workers)
			{
				if (!worker.manual)
				{
					worker.Watch(other.GetComponent<CharacterManager>().focus);
				}
			}
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			EndVisit();
		}
	}

	public void Update()
	{
		if (visiting && Time.time - visitStart >= visitTime)
		{
			EndVisit();
		}
	}

	protected void EndVisit()
	{
		if (visiting)
		{
			visiting = false;

			foreach (BureauWorker worker in workers)
			{
				if (!worker.manual)
				{
					worker.Unwatch();
				}
			}
		}
	}
}
