// Stand-in for HOTween's Tweener (Holoville's tween engine, can't be had here): one running tween of a
// target's named members, from its start values to its end values along the ease, looped as asked.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		internal readonly object m_target;
		readonly float m_duration;
		readonly TweenParms m_parms;
		readonly bool m_isFrom;
		readonly MemberInfo[] m_members;
		readonly object[] m_start, m_end;
		float m_elapsed;
		bool m_started;

		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			m_target = target;
			m_duration = duration;
			m_parms = parms;
			m_isFrom = isFrom;
			int n = parms.m_props.Count;
			m_members = new MemberInfo[n];
			m_start = new object[n];
			m_end = new object[n];
			// As HOTween does, a name that the target lacks is reported and left out.
			for (int i = 0; i < n; i++)
			{
				string name = parms.m_props[i].Item1;
				m_members[i] = (MemberInfo)target.GetType().GetProperty(name) ?? target.GetType().GetField(name);
				if (m_members[i] == null) Debug.LogError("HOTween: " + target.GetType().Name + " has no public property or field " + name);
			}
			// A From tween jumps to the given values at once and eases back to the current ones.
			if (isFrom) Begin();
		}

		void Begin()
		{
			m_started = true;
			for (int i = 0; i < m_members.Length; i++)
			{
				if (m_members[i] == null) continue;
				object current = Get(m_members[i]), value = m_parms.m_props[i].Item2;
				if (m_parms.m_props[i].Item3) value = Plug.Add(current, value);
				m_start[i] = m_isFrom ? value : current;
				m_end[i] = m_isFrom ? current : value;
				if (m_isFrom) Set(m_members[i], value);
			}
		}

		public void Kill() { HOTween.Remove(this); }

		internal void Step()
		{
			if (m_target is UnityEngine.Object o && o == null) { Kill(); return; }
			float dt = m_parms.m_updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
			m_elapsed += dt * m_parms.m_timeScale;
			float t = m_elapsed - m_parms.m_delay;
			if (t < 0f) return;
			if (!m_started) Begin();
			int loops = m_parms.m_loops, loop = m_duration > 0f ? (int)(t / m_duration) : int.MaxValue;
			bool done = loops >= 0 && loop >= loops;
			if (done) loop = loops - 1;
			float f = done ? 1f : (t - loop * m_duration) / m_duration;
			// YoyoInverse plays every second loop from the end values back to the start ones.
			bool back = m_parms.m_loopType == LoopType.YoyoInverse && loop % 2 == 1;
			float e = Ease.Apply(m_parms.m_ease, f);
			for (int i = 0; i < m_members.Length; i++)
				if (m_members[i] != null) Set(m_members[i], back ? Plug.Lerp(m_end[i], m_start[i], e) : Plug.Lerp(m_start[i], m_end[i], e));
			if (!done) return;
			Kill();
			if (m_parms.m_onComplete == null) return;
			try { m_parms.m_onComplete(); }
			catch (Exception ex) { Debug.LogException(ex); }
		}

		object Get(MemberInfo m) { return m is PropertyInfo p ? p.GetValue(m_target) : ((FieldInfo)m).GetValue(m_target); }

		void Set(MemberInfo m, object value)
		{
			if (m is PropertyInfo p) p.SetValue(m_target, Plug.As(value, p.PropertyType));
			else ((FieldInfo)m).SetValue(m_target, Plug.As(value, ((FieldInfo)m).FieldType));
		}
	}
}
