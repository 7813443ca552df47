/*
 * Plays a check-mark reveal. setInit stores the resting position, parks the object at X 0 and
 * hides the tick, so it must run before setTick. setTick slides the object back over 0.5 seconds
 * and, 0.2 seconds in, pops the tick in from five times its scale.
 */
using UnityEngine;
using System.Collections;

public class JourneyInGameTick : MonoBehaviour 
{
	public Transform m_tick;
	public Transform m_myTransform;

	protected Vector3 m_oriPos;

	public void setInit()
	{
		this.m_oriPos = this.m_myTransform.localPosition;
		this.m_myTransform.SetLocalX(0f);
		this.m_tick.gameObject.SetActive(false);
	}

	public void setTick()
	{
		this.StartCoroutine(this.playTick());
	}

	IEnumerator playTick()
	{
		Holoville.HOTween.HOTween.To(this.m_myTransform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition", this.m_oriPos).Ease(Holoville.HOTween.EaseType.EaseInCirc));
		yield return new WaitForSeconds(0.2f);
		this.m_tick.gameObject.SetActive(true);
		Holoville.HOTween.HOTween.From(this.m_tick, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 5f));
	}
}
