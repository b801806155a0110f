// Stand-in for Unity's coroutine scheduler and yield instructions: resumed by the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal long m_WaitTick;
		internal float m_WaitUntil;
		internal bool m_Done;
		internal List<Coroutine> m_Waiters;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < m_Until) return true;
				m_Until = -1f;
				return false;
			}
		}
		public override void Reset() { m_Until = -1f; }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		Action<AsyncOperation> m_Completed;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}
		internal void Complete()
		{
			isDone = true;
			progress = 1f;
			Action<AsyncOperation> c = m_Completed;
			m_Completed = null;
			if (c != null) try { c(this); } catch (Exception e) { Debug.LogException(e); }
		}
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> s_Active = new List<Coroutine>();
		static long s_Tick;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
			c.m_Stack.Push(routine);
			s_Active.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.m_Wait = null;
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.m_Owner); Finish(c); return; }
				if (c.m_Done) return;
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is Coroutine sub)
				{
					if (sub.m_Done) continue;
					(sub.m_Waiters ??= new List<Coroutine>()).Add(c);
					c.m_Wait = sub;
					return;
				}
				if (y is CustomYieldInstruction cy)
				{
					if (!cy.keepWaiting) continue;
				}
				else if (y is IEnumerator e) { c.m_Stack.Push(e); continue; }
				else if (y is AsyncOperation op && op.isDone) continue;
				c.m_Wait = y;
				c.m_WaitFrame = Time.frameCount;
				c.m_WaitTick = s_Tick;
				if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			if (c.m_Done) return;
			c.m_Done = true;
			c.m_Stack.Clear();
			List<Coroutine> waiters = c.m_Waiters;
			c.m_Waiters = null;
			if (waiters != null) foreach (Coroutine w in waiters) if (!w.m_Done && w.m_Wait == c) Step(w);
		}

		static bool OwnerGone(Coroutine c)
		{
			if (Object.IsAlive(c.m_Owner) && c.m_Owner.m_GameObject.activeInHierarchy) return false;
			Finish(c);
			return true;
		}

		// Phase after Update: null, WaitForSeconds, custom instructions and async operations.
		internal static void RunUpdatePhase()
		{
			s_Tick++;
			int frame = Time.frameCount;
			foreach (Coroutine c in s_Active.ToArray())
			{
				if (c.m_Done || c.m_Wait is Coroutine || c.m_Wait is WaitForEndOfFrame || c.m_Wait is WaitForFixedUpdate || OwnerGone(c)) continue;
				object w = c.m_Wait;
				bool ready;
				if (w is AsyncOperation op) ready = op.isDone;
				else if (c.m_WaitFrame >= frame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= c.m_WaitUntil;
				else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
				else ready = true;
				if (ready) Step(c);
			}
			s_Active.RemoveAll(c => c.m_Done);
		}

		internal static void RunFixedPhase() { RunWaiting(typeof(WaitForFixedUpdate)); }
		internal static void RunEndOfFramePhase() { RunWaiting(typeof(WaitForEndOfFrame)); }

		static void RunWaiting(Type kind)
		{
			long tick = ++s_Tick;
			foreach (Coroutine c in s_Active.ToArray())
				if (!c.m_Done && c.m_Wait != null && c.m_Wait.GetType() == kind && c.m_WaitTick < tick && !OwnerGone(c)) Step(c);
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_Owner == owner) Finish(routine);
		}
		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Active.ToArray()) if (c.m_Owner == owner && c.m_Routine == routine) Finish(c);
		}
		internal static void Stop(MonoBehaviour owner, string method)
		{
			foreach (Coroutine c in s_Active.ToArray()) if (c.m_Owner == owner && c.m_Method == method) Finish(c);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Active.ToArray()) if (c.m_Owner == owner) Finish(c);
		}

		internal static void Reset() { s_Active.Clear(); s_Tick = 0; }
	}

	internal static class Invokes
	{
		sealed class Entry { public MonoBehaviour b; public string m; public float due, rate; public bool dead; }
		static readonly List<Entry> s_List = new List<Entry>();

		internal static void Add(MonoBehaviour b, string m, float time, float rate)
		{
			s_List.Add(new Entry { b = b, m = m, due = Time.time + time, rate = rate });
		}
		internal static void Cancel(MonoBehaviour b, string m)
		{
			foreach (Entry e in s_List) if (e.b == b && (m == null || e.m == m)) e.dead = true;
		}
		internal static bool Has(MonoBehaviour b, string m)
		{
			foreach (Entry e in s_List) if (!e.dead && e.b == b && (m == null || e.m == m)) return true;
			return false;
		}
		internal static void Run()
		{
			foreach (Entry e in s_List.ToArray())
			{
				if (e.dead) continue;
				if (!Object.IsAlive(e.b)) { e.dead = true; continue; }
				if (Time.time < e.due) continue;
				if (e.rate > 0f) e.due += e.rate; else e.dead = true;
				Lifecycle.CallByName(e.b, e.m, null, false);
			}
			s_List.RemoveAll(e => e.dead);
		}
		internal static void Reset() { s_List.Clear(); }
	}
}
