/*
 * Makes a text mesh blink: on enable it forces full opacity, then loops a color tween toward alpha
 * 0.3 and back every half second on real time. Disabling kills the tween.
 */
using UnityEngine;
using Holoville.HOTween;

public class TapToContinueBlink : MonoBehaviour {

	tk2dTextMesh m_textMesh;
	Tweener m_tweener;
	float m_speed = 0.5f;
	float m_alpha = 0.3f;
	
	void createTweener(){

		m_textMesh = GetComponent<tk2dTextMesh> ();

		Color color = m_textMesh.color;
		color.a = 1f;
		m_textMesh.color = color;

		color.a = m_alpha;

		m_tweener = HOTween.To (m_textMesh,
								m_speed,
								new TweenParms ()
										.Prop ("color", color)
										.UpdateType (UpdateType.TimeScaleIndependentUpdate)
										.Loops (-1, LoopType.YoyoInverse)
										.TimeScale (1)
								);
	}

	void OnEnable(){
		if (m_tweener == null) {
			createTweener ();
		}
	}

	void OnDisable(){
		m_tweener.Kill ();
		// Cleared so the next OnEnable builds a fresh tweener.
		m_tweener = null;
	}
}
