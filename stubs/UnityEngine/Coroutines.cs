// Stands in for Unity's coroutine types (Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal bool Done;
		internal int MinFrame;
		internal double ResumeAt;
		internal AsyncOperation WaitOp;
		internal bool EndOfFrame;
	}

	/// <summary>Resumes after the frame's LateUpdate (when Unity has drawn the frame).</summary>
	public sealed class WaitForEndOfFrame { }

	public sealed class WaitForSeconds
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
}
