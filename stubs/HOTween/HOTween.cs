// Stand-in for HOTween (Holoville's tween engine, can't be had here): To and From tweens of a target's
// public fields and properties by name, eased over scaled or unscaled time, stepped by EngineHost's frames
// after Update. A tween whose Unity object is destroyed stops.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutQuad, EaseInOutQuad, EaseInQuart, EaseOutQuart, EaseOutExpo, EaseInCirc, EaseOutCirc, EaseInBack, EaseOutBack }

	public enum LoopType { Restart, YoyoInverse }

	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public static class HOTween
	{
		static readonly List<Tweener> s_tweens = new List<Tweener>();

		public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }
		public static Tweener To(object target, float duration, string propName, object endValue) { return To(target, duration, new TweenParms().Prop(propName, endValue)); }
		public static Tweener From(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, true)); }
		public static Tweener From(object target, float duration, string propName, object fromValue) { return From(target, duration, new TweenParms().Prop(propName, fromValue)); }

		static Tweener Add(Tweener t) { s_tweens.Add(t); return t; }

		// Kills the target's tweens (their OnComplete never fires); returns how many there were.
		public static int Kill(object target)
		{
			var mine = s_tweens.Where(t => t.m_target == target).ToList();
			foreach (var t in mine) t.Kill();
			return mine.Count;
		}

		public static bool IsTweening(object target) { return s_tweens.Any(t => t.m_target == target); }

		internal static void Remove(Tweener t) { s_tweens.Remove(t); }

		internal static void Update() { foreach (var t in s_tweens.ToArray()) t.Step(); }

		internal static void Reset() { s_tweens.Clear(); }
	}
}
