using UnityEngine;

/// <summary>
/// The Facebook panel of the end-of-round screen. Signed in to Facebook, it shows the player's name
/// and best score on the map; signed out, a button that signs in, held dim and untouchable until
/// the screen has shown the round.
/// </summary>
public class FacebookPlayerPanel : MonoBehaviour
{
	public GameObject m_playerObj;
	public tk2dTextMesh m_nameText;
	public tk2dTextMesh m_scoreText;
	public tk2dUIItem m_loginButton;
	public tk2dUIDimItem m_loginButtonMask;

	protected GlobalDefination.GameMap m_mapId;

	public void Init(GlobalDefination.GameMap _mapId)
	{
		m_mapId = _mapId;
		bool logined = FBAgent.Instance.isFBLogined;
		m_playerObj.SetActive(logined);
		m_loginButton.gameObject.SetActive(!logined);
		if(logined)
		{
			BestScoreStruct best = GameDataManager.getBestZoneScore(m_mapId);
			Util.Settk2dTextMesh(m_scoreText, (best != null ? best.score : 0).ToString("N0"));
		}
		else
		{
			m_loginButton.GetComponent<Collider>().enabled = false;
			m_loginButtonMask.setDim();
		}
	}

	public void setLoginButtonNotDim()
	{
		m_loginButton.GetComponent<Collider>().enabled = true;
		m_loginButtonMask.releaseDim();
	}

	// The player's name comes from Facebook a little after the sign-in.
	void Update()
	{
		if(m_playerObj.activeSelf && m_nameText.text != FBAgent.Instance.UserName)
		{
			Util.Settk2dTextMesh(m_nameText, FBAgent.Instance.UserName);
		}
	}

	void onLoginClicked()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		m_loginButton.GetComponent<Collider>().enabled = false;
		FBAgent.Instance.Login(onLogin);
	}

	void onLogin(bool _success)
	{
		if(_success)
		{
			Init(m_mapId);
		}
		else
		{
			setLoginButtonNotDim();
		}
	}
}
