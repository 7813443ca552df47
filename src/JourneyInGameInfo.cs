/*
 * Shows the journey level's required score, level number and, when the level has a pass objective,
 * the objective panel. It also slides its content between the resting Y recorded in Awake, which
 * moveItIn returns to, and Y 0.
 */
using UnityEngine;

public class JourneyInGameInfo : MonoBehaviour 
{
	public Transform m_moveContent;		
	public tk2dSlicedSprite m_sliceSpriteBg;
	public tk2dTextMesh m_txtScoreRequire;
	public tk2dTextMesh m_currentLevelLabel;
	public JourneyInGamePassType m_passType;

	protected float m_oriYPos;
	protected bool m_isMoved = true;

	void Awake()
	{
		this.m_oriYPos = this.m_moveContent.transform.localPosition.y;
		// Unless setItIn ran before Awake, the content starts out of place at Y 0 and only appears
		// after moveItIn.
		if(this.m_isMoved)
			this.m_moveContent.transform.SetLocalY(0f);
	}

	public void moveItIn()
	{
		Holoville.HOTween.HOTween.To(this.m_moveContent.transform, 0.3f, "localPosition", new Vector3(0f, this.m_oriYPos, -0.01f));
	}

	public void moveItOut()
	{
		Holoville.HOTween.HOTween.To(this.m_moveContent.transform, 0.3f, "localPosition", new Vector3(0f, 0f, -0.01f));
	}

	public void setItIn()
	{
		this.m_isMoved = false;
	}

	public void updateInfo()
	{
		Util.Settk2dTextMesh(this.m_txtScoreRequire, JourneyManager.Instance.m_minScore.ToString("N0"));
		Util.Settk2dTextMesh(this.m_currentLevelLabel, string.Format(Language.Get("UI_JOURNEY_LEVEL","in_game"), MonoSingleton<JourneySystem>.Instance.CurrentLevel.ToString()));

		// With no objective, the background stays 115 high and the objective panel is hidden;
		// otherwise the 250-high background makes room for it.
		if(JourneyManager.Instance.m_passType == GlobalDefination.JourneyPassType.NONE)
		{
			this.m_sliceSpriteBg.dimensions = new Vector2(510f, 115f);
			this.m_passType.gameObject.SetActive(false);
		}
		else
		{
			this.m_sliceSpriteBg.dimensions = new Vector2(510f, 250f);
			this.m_passType.gameObject.SetActive(true);
			m_passType.updateInfo(3.8f);
		}
	}
}
