/*
 * Counts the number in a tk2dTextMesh up toward m_toNumber, one physics step at a time, and can
 * pulse the text's scale while it counts. Start stores the resting scale and primes the pulse
 * timer. FixedUpdate moves m_fromNumber by 40% of the gap that remains. Commit writes the final
 * value at once.
 */
using UnityEngine;
using Holoville.HOTween;

public class tk2dTextLongTween : MonoBehaviour 
{
	public long m_fromNumber;
	public long m_toNumber;
	public tk2dTextMesh m_textMesh;
	public bool m_tweenScale = false;

	private Vector3 m_defaultScale;

	private float m_time = 0.0f;
	private float m_maxTimeRate = 0.0f;

	void Start () 
	{
		m_defaultScale = m_textMesh.scale;
		m_maxTimeRate = Random.Range(0.6f, 0.8f);
		m_time = m_maxTimeRate;
	}
	
	void FixedUpdate() 
	{
		if(m_toNumber == m_fromNumber)
		{
			return;
		}

		// Adding 0.5 before the cast rounds positive gaps. With a gap of 100, the cast gives
		// (long)40.5 = 40, so 0 becomes 40 and the text reads 41.
		long interval = (long)((m_toNumber - m_fromNumber)*0.4f + 0.5f);
		m_fromNumber += interval;
		
		long integerValue = m_fromNumber;
		long realTargetValue = m_toNumber; 

		m_time += Time.deltaTime;
		
		if(integerValue < realTargetValue)
		{
			Util.Settk2dTextMesh(m_textMesh, (integerValue+1L).ToString("N0"));
			if((integerValue+1L) < realTargetValue && m_tweenScale)
			{
				if(m_time >= m_maxTimeRate)
				{
					// The scale is reset first so that From grows from double size back to the
					// resting scale, not back to a scale left partway through a pulse.
					m_textMesh.scale = m_defaultScale;
					HOTween.From(m_textMesh, 0.5f, new TweenParms().Prop("scale", m_defaultScale*2));
					m_time = 0.0f;
				}
			}
		}
	}

	public void Commit()
	{
		// 코루틴 호출시간(Fixed Update - 이 함수) 중복을 방지하기 위하여 숫자를 바로 셋팅한다.
		Util.Settk2dTextMesh (m_textMesh, m_toNumber.ToString ("N0"));
	}

}
