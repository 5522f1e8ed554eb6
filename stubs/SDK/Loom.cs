// Stand-in for Frankfort.Threading.Loom (the "Loom" threading plugin): real background threads; work dispatched to the main thread
// runs at the start of a frame (EngineHost.FrameStarted). Frames wait until every worker is blocked in Loom or has ended, so
// which frame a worker's step lands in does not depend on thread timing.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Frankfort.Threading
{
	public delegate void ThreadDispatchDelegate();

	public class Loom : MonoBehaviour
	{
		class Waiter
		{
			public int Frame;
			public bool Released;
		}

		static readonly object s_Lock = new object();
		static Queue<ThreadDispatchDelegate> s_Queue = new Queue<ThreadDispatchDelegate>();
		static List<Waiter> s_Waiters = new List<Waiter>();
		/// <summary>Worker threads alive / running (not blocked in Loom).</summary>
		static int s_Threads, s_Busy;
		static int s_Frame;
		/// <summary>Raised by EngineHost.Reset: workers of an older session are abandoned.</summary>
		static int s_Session = 1;
		/// <summary>Session of the worker running on this thread; 0 on the main thread.</summary>
		[ThreadStatic] static int t_Session;

		/// <summary>True when no worker thread is alive and no work is queued.</summary>
		public static bool IsIdle
		{
			get { lock (s_Lock) return s_Threads == 0 && s_Queue.Count == 0; }
		}

		static bool Abandoned { get { return t_Session != s_Session; } }

		public static Thread StartSingleThread(ThreadStart targetMethod, System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal, bool safeMode = true)
		{
			int session;
			lock (s_Lock) { session = s_Session; s_Threads++; s_Busy++; }
			Thread thread = new Thread(() =>
			{
				t_Session = session;
				try { targetMethod(); }
				catch (Exception e) { Debug.LogError("Loom thread failed: " + e); }
				finally
				{
					lock (s_Lock)
					{
						if (!Abandoned) { s_Threads--; s_Busy--; }
						Monitor.PulseAll(s_Lock);
					}
				}
			});
			thread.IsBackground = true;
			thread.Priority = priority;
			thread.Start();
			return thread;
		}

		/// <summary>Called from a worker: the call is queued for the next frame start.</summary>
		public static object DispatchToMainThread(ThreadDispatchDelegate dispatchCall, bool waitForExecution = false, bool safeMode = true)
		{
			lock (s_Lock) if (!Abandoned) s_Queue.Enqueue(dispatchCall);
			return null;
		}

		/// <summary>Blocks the worker until the given number of frames have started.</summary>
		public static void WaitForNextFrame(int waitFrameCount = 1)
		{
			lock (s_Lock)
			{
				if (Abandoned) return;
				Waiter waiter = new Waiter { Frame = s_Frame + waitFrameCount };
				s_Waiters.Add(waiter);
				s_Busy--;
				Monitor.PulseAll(s_Lock);
				while (!waiter.Released && !Abandoned) Monitor.Wait(s_Lock);
			}
		}

		static void WaitUntilQuiet()
		{
			while (s_Busy > 0) Monitor.Wait(s_Lock);
		}

		/// <summary>Counts the frame, wakes the workers whose wait is over and runs the queued work.</summary>
		internal static void OnFrameStarted()
		{
			lock (s_Lock)
			{
				WaitUntilQuiet();
				s_Frame++;
				foreach (Waiter w in s_Waiters.ToArray())
				{
					if (w.Frame > s_Frame) continue;
					w.Released = true;
					s_Waiters.Remove(w);
					s_Busy++;
				}
				Monitor.PulseAll(s_Lock);
			}
			while (true)
			{
				ThreadDispatchDelegate call;
				lock (s_Lock)
				{
					WaitUntilQuiet();
					if (s_Queue.Count == 0) return;
					call = s_Queue.Dequeue();
				}
				try { call(); }
				catch (Exception e) { Debug.LogError("Loom dispatch failed: " + e); }
			}
		}

		/// <summary>Drops queued work and abandons the workers of the ended session (their Loom calls return at once).</summary>
		internal static void Reset()
		{
			lock (s_Lock)
			{
				s_Session++;
				s_Queue.Clear();
				s_Waiters.Clear();
				s_Threads = s_Busy = 0;
				Monitor.PulseAll(s_Lock);
			}
		}
	}
}
