// Stand-in for UnityEngine.MonoBehaviour (Unity 4 API): the base of the game's scripts. Its message
// methods (Awake, Start, Update, ...) are found by name, whatever their access, and called by Engine.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		// Runs the body up to its first yield at once, as Unity does.
		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Messages.Find(GetType(), methodName, value != null);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
			return StartCoroutine((IEnumerator)method.Invoke(this, args), methodName);
		}

		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(this, routine, methodName);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.methodName == methodName) c.Stop();
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			StartCoroutine(InvokeAfter(methodName, time));
		}

		IEnumerator InvokeAfter(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Messages.Invoke(this, methodName, null);
		}
	}
}
