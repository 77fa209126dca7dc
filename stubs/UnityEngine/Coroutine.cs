// Part of the stand-in for the Unity engine (stubs/UnityEngine): coroutines and what they can wait for.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, EndOfFrame, Custom, Routine }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal Wait wait;
		internal int readyFrame;         // earliest frame it may resume in
		internal double resumeTime;      // WaitForSeconds: game time to reach
		internal CustomYieldInstruction custom;
		internal Coroutine waitOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Finish()
		{
			if (done) return;
			done = true;
			// Whoever waits on this one goes on at once.
			foreach (Coroutine w in EngineHost.coroutines.ToArray())
				if (!w.done && w.wait == Wait.Routine && w.waitOn == this) Advance(w);
		}

		// Runs the routine up to its next yield and records what it waits for.
		internal static void Advance(Coroutine c)
		{
			if (c.done) return;
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Finish(); return; }
			object y;
			try
			{
				if (!c.routine.MoveNext()) { c.Finish(); return; }
				y = c.routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); c.Finish(); return; }
			if (c.done) return;
			int frame = Time.frameCount;
			c.wait = Wait.Frame;
			c.readyFrame = frame + 1;
			c.resumeTime = double.NegativeInfinity;
			c.custom = null;
			c.waitOn = null;
			if (y is WaitForSeconds ws)
			{
				if (ws.seconds > 0f) c.resumeTime = EngineHost.time + ws.seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				c.wait = Wait.EndOfFrame;
				if (EngineHost.phase == EngineHost.Phase.BeforeEndOfFrame) c.readyFrame = frame;
			}
			else if (y is CustomYieldInstruction cy)
			{
				c.wait = Wait.Custom;
				c.custom = cy;
			}
			else if (y is Coroutine co)
			{
				if (!co.done) { c.wait = Wait.Routine; c.waitOn = co; }
			}
			else if (y is IEnumerator nested)
			{
				Coroutine child = c.owner.StartCoroutine(nested);
				if (!child.done) { c.wait = Wait.Routine; c.waitOn = child; }
			}
		}

		// Is it due in this phase of the frame?
		internal bool Due(Wait phase)
		{
			if (done || Time.frameCount < readyFrame) return false;
			if (phase == Wait.EndOfFrame) return wait == Wait.EndOfFrame;
			if (wait == Wait.Frame) return EngineHost.time + 1e-6 >= resumeTime;
			if (wait == Wait.Custom)
			{
				try { return !custom.keepWaiting; }
				catch (Exception e) { Debug.LogException(e); return true; }
			}
			return false;
		}
	}
}
