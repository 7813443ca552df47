/*
 * Works like the long counter, but runs each rendered frame on float values. Each Update moves
 * m_fromNumber by 40% of the remaining gap without rounding, then shows the truncated value plus
 * one.
 */
using UnityEngine;
using Holoville.HOTween;

public class tk2dTextNumberTween : MonoBehaviour 
{
	public float m_fromNumber;
	public float m_toNumber;
	public tk2dTextMesh m_textMesh;
	public bool m_tweenScale = false;

	private Vector3 m_defaultScale;

	private float m_time = 0.0f;
	private float m_maxTimeRate = 0.0f;

	void Start () 
	{
		m_defaultScale = m_textMesh.scale;
		m_maxTimeRate = Random.Range(0.6f, 0.8f);
		// Setting the timer to its limit lets the first pulse fire at once. The random limit of
		// 0.6 to 0.8 seconds keeps separate counters from pulsing in step.
		m_time = m_maxTimeRate;
	}
	
	void Update () 
	{
		float interval = (m_toNumber - m_fromNumber)*0.4f;
		
		m_fromNumber += interval;
		
		int integerValue = (int)m_fromNumber;
		int realTargetValue = (int)m_toNumber; 

		m_time += Time.deltaTime;
		
		if(integerValue < realTargetValue)
		{
			Util.Settk2dTextMesh(m_textMesh, (integerValue+1).ToString("N0"));
			if((integerValue+1) < realTargetValue && m_tweenScale)
			{
				if(m_time >= m_maxTimeRate)
				{
					m_textMesh.scale = m_defaultScale;
					HOTween.From(m_textMesh, 0.5f, new TweenParms().Prop("scale", m_defaultScale*2));
					m_time = 0.0f;
				}
			}
		}
	}
	
	public void Commit()
	{
		// 코루틴 호출시간(Update - 이 함수) 중복을 방지하기 위하여 숫자를 바로 셋팅한다.
		Util.Settk2dTextMesh(m_textMesh, ((int)m_toNumber).ToString("N0"));
	}
}
