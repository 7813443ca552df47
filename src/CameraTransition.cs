/*
 * Plays a HOTween scale tween on a transition object around scene changes. BeginLoad scales it
 * linearly to unit scale over m_waitTimeToLoadScene, then shows the black background, hides the
 * object and loads the loading scene. LoadLevel, for any scene other than LOADING, scales it to
 * m_transitionBigScale and then hides it.
 */
using UnityEngine;

public class CameraTransition : MonoBehaviour 
{	
	public GameObject m_blackBg;
	public GameObject m_transitionObject;
	public Transform m_transitionTransform;
	public Vector3 m_transitionBigScale;
	public float m_waitTimeToLoadScene = 0.7f;
	
	public void BeginLoad()
	{
		// Killing a running tween first stops two tweens from fighting over localScale, for
		// example when BeginLoad follows a LoadLevel tween that is still playing.
		if ( Holoville.HOTween.HOTween.IsTweening(m_transitionTransform))
			Holoville.HOTween.HOTween.Kill(m_transitionTransform);
		
		m_transitionObject.SetActive(true);
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("localScale",Vector3.one).OnComplete(onLoadMaskCompleted).Ease(Holoville.HOTween.EaseType.Linear);
		Holoville.HOTween.HOTween.To(m_transitionTransform,m_waitTimeToLoadScene,parms);
	}

	void onLoadMaskCompleted()
	{
		m_blackBg.SetActive(true);
		m_transitionObject.SetActive(false);
		UnityEngine.SceneManagement.SceneManager.LoadScene(ObmevelHunter.SceneManager.LOADING_SCENE);
	}
	
	public void LoadLevel(GlobalDefination.GameScene _scene)
	{
		if ( _scene != GlobalDefination.GameScene.LOADING)
		{
			m_transitionObject.SetActive(true);
			Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("localScale",m_transitionBigScale).OnComplete(onLevelLoadedCompleted);
			Holoville.HOTween.HOTween.To(m_transitionTransform,m_waitTimeToLoadScene,parms);
		}
	}
	
	void onLevelLoadedCompleted()
	{
		m_transitionObject.SetActive(false);
	}
}
