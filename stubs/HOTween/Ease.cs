// Stand-in for HOTween's easing equations (Holoville's tween engine, can't be had here): the share of the
// way done at time share t, for each ease the game uses.
using UnityEngine;

namespace Holoville.HOTween
{
	static class Ease
	{
		const float Back = 1.70158f;

		internal static float Apply(EaseType ease, float t)
		{
			float u = t - 1f;
			switch (ease)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
				case EaseType.EaseInQuart: return t * t * t * t;
				case EaseType.EaseOutQuart: return 1f - u * u * u * u;
				case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case EaseType.EaseInCirc: return 1f - Mathf.Sqrt(1f - t * t);
				case EaseType.EaseOutCirc: return Mathf.Sqrt(1f - u * u);
				case EaseType.EaseInBack: return t * t * ((Back + 1f) * t - Back);
				case EaseType.EaseOutBack: return 1f + u * u * ((Back + 1f) * u + Back);
				default: return 1f - u * u;
			}
		}
	}
}
