/*
 * Keeps a single persistent popup manager that instantiates popup prefabs under its own transform
 * and shows them one at a time. m_popList holds the popup order, with index 0 being the one on
 * screen or the next to show, and m_popUpRunning records whether a popup is open. OpenPop places
 * each new popup by insert type and either opens it at once or leaves it waiting.
 * RemovePopFromList drops a popup, and CheckNextPop then opens whatever is at the front or clears
 * the running flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSystem : MonoBehaviour 
{
	public enum PopupWindowType
	{
		ALERT_DIALOG, 
		END_GAME, 
		BUY_COIN, 
		INSTANT_UNLOCK, 
		SETTINGS, 
		PAUSED,
		REVIVE,
		BUY_ENERGY,
		BUY_GEM,
		INSTANT_UNLOCK_BASIC,
		FREE_CARD,
		BUY_CARD,
		CARD_INTRODUCTION,
		REMOVE_ACTIVE,
		CARD_INFO,
		LANGUAGES,
		NOTI_CLAIM,
		UPDATE_VERSION,
		JOURNEY_ENDGAME,
		JOURNEY_CHIPS_LOCK,
		JOURNEY_END_GATE,
		JOURNEY_PAUSE,
		TUTORIAL_TV,
		VIDEO_ADS,
		GOOGLE_PLAY,
		HUNTER_PACK
	}
	
	public GameObject m_popupEndGame;
	public GameObject m_popupAlertDialog;
	public GameObject m_popupBuyCoin;
	public GameObject m_popupInstantUnlockBasic;
	public GameObject m_popupInstantUnlock;
	public GameObject m_popupSettings;
	public GameObject m_popupPaused;
	public GameObject m_popupRevive;
	public GameObject m_popupBuyEnergy;
	public GameObject m_popupBuyGem;
	public GameObject m_popupFreeCard;
	public GameObject m_popupBuyCard;
	public GameObject m_popupCardIntro;
	public GameObject m_popupRemoveActive;
	public GameObject m_popupCardInfoPanel;
	public GameObject m_popupSwitchLanguage;
	public GameObject m_popupNotiClaim;
	public GameObject m_popupUpdateVersion;
	public GameObject m_popupJourneyEndGame;
	public GameObject m_popupJourneyChipsLock;
	public GameObject m_popupJourneyEndGate;
	public GameObject m_popupJourneyPaused;
	public GameObject m_popupTutorialTV;
	public GameObject m_popupVideoAds;
	public GameObject m_popupGooglePlay;
	public GameObject m_popupHunterPack;

	/// <summary>
	/// True while a popup opened by this manager is showing. It is set whenever a popup opens and
	/// is cleared in this class only by CheckNextPop on an empty list.
	/// </summary>
	protected bool m_popUpRunning;		
	
	protected List<PopupBase> m_popList;
	
	protected static PopupSystem instance;

	public static PopupSystem Instance 
	{ 
		get 
		{ 
			return instance; 
		} 
	}

    /// <summary>
    /// A later instance destroys its own GameObject, so the first one stays the singleton and
    /// persists across scene loads through DontDestroyOnLoad.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;

            DontDestroyOnLoad(instance);
        }

        m_popList = new List<PopupBase>();
    }

    /// <summary>
    /// True when any popup is held, whether shown or waiting; HasAnyPopAppear instead checks
    /// whether one is active.
    /// </summary>
    public bool HasPopStack()
    {
        if (m_popList.Count > 0)
            return true;
        else
            return false;
    }

    public bool HasAnyPopAppear()
	{
		for (int i = 0; i < m_popList.Count; ++ i) 
		{
			if(m_popList[i].gameObject.activeSelf)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Loops until the list is empty, so it ends only if each CloseThePopImmediately call takes
	/// that popup out of m_popList, as RemovePopFromList does.
	/// </summary>
	public void TerminateAllPop()
	{
		while(m_popList.Count > 0) {
			m_popList[0].CloseThePopImmediately();
		}
	}

	/// <summary>
	/// Acts on the front popup only while it is active, and routes through its back handling rather
	/// than closing it directly.
	/// </summary>
	public void CloseFirstPopUp()
	{
		if ( m_popList.Count > 0 && m_popList[0].gameObject.activeSelf)
			m_popList[0].OnBackPressed();
	}
	
	/// <summary>
	/// Readies and appends a popup without opening it, setting its popup method or touching the
	/// running flag, so it shows only when CheckNextPop reaches it.
	/// </summary>
	public PopupBase StackPop(GameObject _popObj)
	{
		GameObject _popJustOpen = GameObject.Instantiate(_popObj);
		PopupBase _popScript = _popJustOpen.GetComponent<PopupBase> ();
		_popJustOpen.transform.parent = transform;
		_popJustOpen.transform.localPosition = Vector3.zero;
		_popScript.ReadyThePop();
		
		m_popList.Add(_popScript); 
		
		return _popScript;
	}
	
	/// <summary>
	/// Looks up the prefab for the window type and forwards it to the GameObject overload.
	/// </summary>
	public PopupBase OpenPop (PopupWindowType _popWindowType, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE, GlobalDefination.PopUpMethod _popMethodType = GlobalDefination.PopUpMethod.DIRECT)
	{
		return OpenPop(GetPopupWindowObjectByType(_popWindowType), _popInsertType, _popMethodType);
	}

	/// <summary>
	/// Each call instantiates a new copy of the prefab, parented at this object's origin. The popup
	/// is readied and given its method before it is placed in the list.
	/// </summary>
	public PopupBase OpenPop (GameObject _popObj, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE, GlobalDefination.PopUpMethod _popMethodType = GlobalDefination.PopUpMethod.DIRECT)
	{
		GameObject _popJustOpen = GameObject.Instantiate(_popObj);
		PopupBase _popScript = _popJustOpen.GetComponent<PopupBase> ();
		_popJustOpen.transform.parent = transform;
		_popJustOpen.transform.localPosition = Vector3.zero;
		
		_popScript.ReadyThePop();
		_popScript.m_popMethod = _popMethodType;

		// QUEUE appends the popup. It opens now only if nothing is running; otherwise it waits for
		// CheckNextPop.
		if(_popInsertType == GlobalDefination.PopInsertType.QUEUE)
		{
			m_popList.Insert(m_popList.Count, _popScript);

			if(!IsPopRunning)
			{
                _popScript.OpenThePop();
				m_popUpRunning = true;
			}
		}
		else if(_popInsertType == GlobalDefination.PopInsertType.IMMEDIATE)
		{
			// IMMEDIATE puts the popup at the front. If one is showing, the previous front, now
			// at index 1, hides first, and the new popup opens in its callback.
			m_popList.Insert(0, _popScript);

			if(HasAnyPopAppear())
				m_popList[1].HideThePop(() => {_popScript.OpenThePop();
												m_popUpRunning = true;});
			else
			{
                _popScript.OpenThePop();
				m_popUpRunning = true;
			}
		}
	    else if(_popInsertType == GlobalDefination.PopInsertType.RIGHT_AFTER_THIS)
	    {
	        // With a popup running, index 1 places the new one right behind the front popup so it
	        // shows next; this needs the list to hold at least one popup. With nothing running, it
	        // is appended and opened at once.
	        if (IsPopRunning)
	        {
	            m_popList.Insert(1, _popScript);
	        }
	        else
	        {
	            m_popList.Add(_popScript);
                _popScript.OpenThePop();
				m_popUpRunning = true;
	        }
	    }
			
		return _popScript;
	}

	public void RemovePopFromList(PopupBase _thePop)
	{
		m_popList.Remove(_thePop);
	}

	/// <summary>
	/// Opens whatever is at index 0, so a closing popup must already be removed or it is opened
	/// again. An empty list clears the running flag.
	/// </summary>
	public void CheckNextPop()
	{
		if(m_popList.Count > 0)
		{
            m_popList[0].OpenThePop();
			m_popUpRunning = true;
		}
		else
			m_popUpRunning = false;
	}

	/// <summary>
	/// Returns the most recently appended popup; on an empty list the index -1 throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public PopupBase GetLastPopUp()
	{
		return m_popList[m_popList.Count-1];
	}

    public bool IsPopRunning
    {
        get { return m_popUpRunning; }
    }

	/// <summary>
	/// Maps each window type to its inspector-assigned prefab field; a type with no case gives
	/// null.
	/// </summary>
	public GameObject GetPopupWindowObjectByType(PopupWindowType type)
	{
		GameObject _popObj = null;
		
		switch(type)
		{
		case PopupWindowType.ALERT_DIALOG:
			_popObj = m_popupAlertDialog;
			break;
		case PopupWindowType.END_GAME:
			_popObj = m_popupEndGame;
			break;
		case PopupWindowType.BUY_COIN:
			_popObj = m_popupBuyCoin;
			break;
		case PopupWindowType.INSTANT_UNLOCK:
			_popObj = m_popupInstantUnlock;
			break;
		case PopupWindowType.INSTANT_UNLOCK_BASIC:
			_popObj = m_popupInstantUnlockBasic;
			break;
		case PopupWindowType.SETTINGS:
			_popObj = m_popupSettings;
			break;
		case PopupWindowType.PAUSED:
			_popObj = m_popupPaused;
			break;
		case PopupWindowType.REVIVE:
			_popObj = m_popupRevive;
			break;
		case PopupWindowType.BUY_ENERGY:
			_popObj = m_popupBuyEnergy;
			break;
		case PopupWindowType.BUY_GEM:
			_popObj = m_popupBuyGem;
			break;
		case PopupWindowType.BUY_CARD:
			_popObj = m_popupBuyCard;
			break;
		case PopupWindowType.FREE_CARD:
			_popObj = m_popupFreeCard;
			break;
		case PopupWindowType.CARD_INTRODUCTION:
			_popObj = m_popupCardIntro;
			break;
		case PopupWindowType.REMOVE_ACTIVE:
			_popObj = m_popupRemoveActive;
			break;
		case PopupWindowType.CARD_INFO:
			_popObj = m_popupCardInfoPanel;
			break;
		case PopupWindowType.LANGUAGES:
			_popObj = m_popupSwitchLanguage;
			break;
		case PopupWindowType.NOTI_CLAIM:
			_popObj = m_popupNotiClaim;
			break;
		case PopupWindowType.UPDATE_VERSION:
			_popObj = m_popupUpdateVersion;
			break;
		case PopupWindowType.JOURNEY_ENDGAME:
			_popObj = m_popupJourneyEndGame;
			break;
		case PopupWindowType.JOURNEY_CHIPS_LOCK:
			_popObj = m_popupJourneyChipsLock;
			break;
		case PopupWindowType.JOURNEY_END_GATE:
			_popObj = m_popupJourneyEndGate;
			break;
		case PopupWindowType.JOURNEY_PAUSE:
			_popObj = m_popupJourneyPaused;
			break;
		case PopupWindowType.TUTORIAL_TV:
			_popObj = m_popupTutorialTV;
			break;
		case PopupWindowType.VIDEO_ADS:
			_popObj = m_popupVideoAds;
			break;
		case PopupWindowType.GOOGLE_PLAY:
			_popObj = m_popupGooglePlay;
			break;
		case PopupWindowType.HUNTER_PACK:
			_popObj = m_popupHunterPack;
			break;
		}
		
		return _popObj;
	}
}
