using UnityEngine;
using System.Collections;

/// <summary>
/// The "3, 2, 1" before play goes on: each number shows for a second of real time, as the game stays
/// paused under it, then m_onTimeUpCallback runs. Whoever made the counter destroys it.
/// </summary>
public class ReadyCounter : MonoBehaviour
{
	public tk2dTextMesh m_counterText;
	public int m_count = 3;
	public GlobalDefination.onVoidFunction m_onTimeUpCallback;

	IEnumerator Start()
	{
		for(int i = m_count; i > 0; i--)
		{
			Util.Settk2dTextMesh(m_counterText, i.ToString());
			float end = Time.realtimeSinceStartup + 1f;
			while(Time.realtimeSinceStartup < end)
			{
				yield return null;
			}
		}
		if(m_onTimeUpCallback != null)
		{
			m_onTimeUpCallback();
		}
	}
}
