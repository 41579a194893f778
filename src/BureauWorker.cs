using UnityEngine;


/// <summary>
/// A clerk that can turn to watch someone. While manual is set, the worker trigger leaves it alone.
/// </summary>
public class BureauWorker : MonoBehaviour
{
	[HideInInspector] public bool manual;

	public virtual void Watch(Transform t)
	{
	}

	public virtual void Unwatch()
	{
	}
}
