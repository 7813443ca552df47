// Stand-in for HOTween's TweenParms (Holoville's tween engine, can't be had here): the chained settings
// of one tween.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<Tuple<string, object, bool>> m_props = new List<Tuple<string, object, bool>>();
		internal EaseType m_ease = EaseType.EaseOutQuad;
		internal float m_delay, m_timeScale = 1f;
		internal int m_loops = 1;
		internal LoopType m_loopType;
		internal UpdateType m_updateType;
		internal Action m_onComplete;

		public TweenParms Prop(string propName, object value) { return Prop(propName, value, false); }

		// A relative value is added to the property's value instead of replacing it.
		public TweenParms Prop(string propName, object value, bool isRelative)
		{
			m_props.Add(Tuple.Create(propName, value, isRelative));
			return this;
		}

		public TweenParms Ease(EaseType ease) { m_ease = ease; return this; }
		public TweenParms Delay(float delay) { m_delay = delay; return this; }

		// loops < 0 loops for ever.
		public TweenParms Loops(int loops, LoopType loopType) { m_loops = loops; m_loopType = loopType; return this; }

		public TweenParms OnComplete(Action callback) { m_onComplete = callback; return this; }
		public TweenParms UpdateType(UpdateType updateType) { m_updateType = updateType; return this; }
		public TweenParms TimeScale(float timeScale) { m_timeScale = timeScale; return this; }
	}
}
