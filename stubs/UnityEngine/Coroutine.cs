// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity 4 API). A coroutine waits on
// what it yields: null (the next frame), WaitForSeconds (game time), WaitForFixedUpdate,
// WaitForEndOfFrame, another Coroutine, or an IEnumerator (run as a nested coroutine).
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly IEnumerator routine;
		internal bool done;
		object waitingOn;
		int yieldFrame;
		double resumeTime;
		int fixedStep;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		// Whether it may go on at this point of the frame.
		internal bool Ready(Engine.Phase phase)
		{
			if (done) return false;
			if (waitingOn is Coroutine c) return c.done;
			if (waitingOn is WaitForFixedUpdate) return phase == Engine.Phase.Fixed && Engine.fixedStepCount > fixedStep;
			if (waitingOn is WaitForEndOfFrame) return phase == Engine.Phase.EndOfFrame;
			if (phase != Engine.Phase.Update) return false;
			if (waitingOn is WaitForSeconds) return Engine.time >= resumeTime - 1e-6;
			return Time.frameCount > yieldFrame;
		}

		internal void Advance()
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Stop();
				Debug.LogException(e);
				return;
			}
			if (!more || done)
			{
				Stop();
				return;
			}
			waitingOn = routine.Current;
			yieldFrame = Time.frameCount;
			fixedStep = Engine.fixedStepCount;
			if (waitingOn is WaitForSeconds w) resumeTime = Engine.time + w.seconds;
			if (waitingOn is IEnumerator nested) waitingOn = owner.StartCoroutine(nested, null);
		}
	}
}
