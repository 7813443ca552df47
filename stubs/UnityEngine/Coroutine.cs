// Stand-in for UnityEngine's coroutines and yield instructions (the engine can't be had here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal readonly string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		object m_wait;
		int m_waitFrame;
		float m_waitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner;
			m_root = routine;
			m_methodName = methodName;
			m_stack.Push(routine);
		}

		internal void SetWait(object y)
		{
			m_wait = y;
			m_waitFrame = Time.frameCount;
			if (y is WaitForSeconds w) m_waitUntil = Time.time + w.m_Seconds;
		}

		internal bool Ready(EngineHost.Wait phase)
		{
			if (m_wait is WaitForEndOfFrame) return phase == EngineHost.Wait.EndOfFrame;
			// This stub runs one fixed step per frame, so this resumes at the next frame's fixed
			// step; in Unity the number of fixed steps per frame varies.
			if (m_wait is WaitForFixedUpdate) return phase == EngineHost.Wait.FixedUpdate && Time.frameCount > m_waitFrame;
			if (phase != EngineHost.Wait.Frame || Time.frameCount <= m_waitFrame) return false;
			if (m_wait is WaitForSeconds) return Time.time >= m_waitUntil;
			if (m_wait is Coroutine other) return other.m_done;
			return true;
		}
	}
}
