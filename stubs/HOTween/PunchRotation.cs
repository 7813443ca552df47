// Stand-in for HOTween's punch-rotation component (Holoville's tween engine, can't be had here): Init
// swings the object's local rotation out by the punch and lets it wobble back to rest, on scaled time.
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public class PunchRotation : MonoBehaviour
	{
		public float m_duration = 0.5f;
		Vector3 m_rest, m_punch;
		float m_time = -1f;

		public void Init(Vector3 punch)
		{
			if (m_time < 0f) m_rest = transform.localEulerAngles;
			m_punch = punch;
			m_time = 0f;
		}

		void Update()
		{
			if (m_time < 0f) return;
			m_time += Time.deltaTime;
			float t = Mathf.Clamp01(m_time / m_duration);
			transform.localEulerAngles = m_rest + m_punch * (Mathf.Sin(t * Mathf.PI * 3f) * (1f - t));
			if (t >= 1f) m_time = -1f;
		}
	}
}
