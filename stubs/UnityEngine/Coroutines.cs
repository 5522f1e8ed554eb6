// Stands in for Unity's coroutine types (Coroutine, WaitForSeconds, AsyncOperation).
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
	}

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
