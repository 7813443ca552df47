/*
 * Keeps an ordered list of unlock popups that are instantiated from prefab fields and parented
 * under this object. The popup at index 0 is the one shown. OpenPop places each new popup by
 * insert type and opens it when nothing else is running. CheckNextPop advances to the next popup,
 * or clears the running flag and fires the finish event once the list is empty. Start must run
 * before any other call, because it creates the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockSystem : Singleton<UnlockSystem>
{

	public enum UnlockWindowType
	{
		UNLOCK_ZONE,
		RANK_UP,
		UNLOCK_WEAPON,
		UNLOCK_UTILITY,
		UNLOCK_COLLECTION_INFO,
		UNLOCK_IAP_DOUBLECOIN,
		UNLOCK_IAP_ENERGYCAP,
		UNLOCK_IAP_MONEY,
		UNLOCK_ZONE_COMPLETE_COLLECTION,
		UNLOCK_CARD_INFO,
		UNLOCK_INGAME_CARD,
		UNLOCK_IAP_GHOST,
		UNLOCK_MASTER_HUNTER,
		UNLOCK_IAP_HUNTER_PACK,
		
	}

	public enum UnlockPopupMethod
	{
		SCALE_TO_CENTER,
		TOP_TO_CENTER,
		LEFT_TO_CENTER
	}

	/// <summary>
	/// Prefabs that GetPopupWindowObjectByType picks by window type; an unassigned field makes that
	/// lookup return null.
	/// </summary>
	public GameObject m_unlockZone;
	public GameObject m_unlockRankUp;
	public GameObject m_unlockWeapon;
	public GameObject m_unlockMasterHunter;
	public GameObject m_unlockIAPDoubleCoin;
	public GameObject m_unlockIAPEnergyCap;
	public GameObject m_unlockIAPGhost;
	public GameObject m_unlockIAPMoney;
	public GameObject m_unlockIAPHunterPack;
	public GameObject m_unlockZoneReward;
	public GameObject m_unlockCardInfo;
	public GameObject m_unlockInGameCards;
	public GameObject m_unlockFinalCollectionRewardInfo;

	/// <summary>
	/// Set true whenever a popup is opened, and set false only in CheckNextPop when the list has
	/// emptied.
	/// </summary>
	protected bool m_popUpRunning;
	protected List<UnlockBase> m_popList;

	public System.Action m_popUpFinishRunEvent;

	// Use this for initialization
	void Start () {
		m_popList = new List<UnlockBase>();
	}

	public bool HasPopStack()	
	{
		return m_popList.Count > 0;
	}

	public bool HasAnyPopAppear()
	{
		for (var i = 0; i < m_popList.Count; ++i) {
			if (m_popList[i].gameObject.activeSelf)	{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The loop ends only if each CloseThePopImmediately call takes that popup out of m_popList,
	/// for example through RemovePopFromList.
	/// </summary>
	public void TerminateAllPop()
	{
		while(m_popList.Count > 0) 
		{
			m_popList[0].CloseThePopImmediately();
		}
	}

	public void CloseFirstPopUp() 
	{
		// Does nothing when the head popup is hidden, for example after an IMMEDIATE popup has
		// called HideThePop on it.
		if(m_popList.Count > 0 && m_popList[0].gameObject.activeSelf)			
		{
			m_popList[0].OnBackPressed();
		}
	}

	/// <summary>
	/// Instantiates and appends the popup like a QUEUE insert, but never opens it and leaves
	/// m_popUpRunning untouched.
	/// </summary>
	public UnlockBase StackPop(GameObject _popObj) 
	{
		var _po = GameObject.Instantiate (_popObj);
		var _popComp = _po.GetComponent<UnlockBase>();
		_po.transform.parent = transform;
		_po.transform.localPosition = Vector3.zero;

		_popComp.ReadyThePop();
		m_popList.Add( _popComp );

		return _popComp;
	}

	/// <summary>
	/// The default method 0 is SCALE_TO_CENTER, the first enum value.
	/// </summary>
	public UnlockBase OpenPop(UnlockWindowType _popWindowType, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE, UnlockPopupMethod _popMethodType = 0) {
		return OpenPop(GetPopupWindowObjectByType(_popWindowType), _popInsertType, _popMethodType);
	}
	
	public UnlockBase OpenPop(GameObject _popObj, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE, UnlockPopupMethod _popMethodType = 0) {
		var _po = GameObject.Instantiate (_popObj);
		var _popComp = _po.GetComponent<UnlockBase>();
		_po.transform.parent = transform;
		_po.transform.localPosition = Vector3.zero;

		_popComp.ReadyThePop();
		_popComp.m_popMethod = _popMethodType;
		if(_popInsertType == GlobalDefination.PopInsertType.QUEUE) {
			m_popList.Insert(m_popList.Count, _popComp);
			// A queued popup opens here only when nothing is running; otherwise it waits until
			// CheckNextPop reaches it.
			if(!this.IsPopRunning) {
				_popComp.OpenThePop();
				m_popUpRunning = true;
			}
		} else if(_popInsertType == GlobalDefination.PopInsertType.IMMEDIATE) {
			// HasAnyPopAppear looks at every entry, but only the head is hidden before the new
			// popup takes index 0.
			if( this.HasAnyPopAppear() ) {
				m_popList[0].HideThePop();
			}

			m_popList.Insert(0, _popComp);
			_popComp.OpenThePop();
			m_popUpRunning = true;
		} else if (_popInsertType == GlobalDefination.PopInsertType.RIGHT_AFTER_THIS) {
			if (this.IsPopRunning) {
				// Index 1 makes it follow the current head; a list of [A, B] becomes [A, new, B].
				m_popList.Insert(1, _popComp);
			} else {
				m_popList.Add(_popComp);
				_popComp.OpenThePop();
				m_popUpRunning = true;
			}
		}

		return _popComp;
	}

	public void RemovePopFromList(UnlockBase _thePop) {
		m_popList.Remove(_thePop);
	}

	/// <summary>
	/// Opens index 0, so the finished popup must already be out of the list, or it would be opened
	/// again.
	/// </summary>
	public void CheckNextPop() {
		if(m_popList.Count > 0) {
			m_popList[0].OpenThePop();
			m_popUpRunning = true;
		} else {
			m_popUpRunning = false;
			if(m_popUpFinishRunEvent != null) {
				m_popUpFinishRunEvent();
			}
		}
	}

	public void setFinishEvent(System.Action _event)
	{
		// Uses +=, so each call adds another handler, and all of them fire every time the list
		// empties.
		m_popUpFinishRunEvent += _event;
	}

	public UnlockBase GetLastPopUp()
	{
		// Throws ArgumentOutOfRangeException when the list is empty.
		return m_popList[m_popList.Count-1];
	}

	public bool IsPopRunning {
		get {
			return m_popUpRunning;
		}
	}

	public GameObject GetPopupWindowObjectByType(UnlockWindowType type) 
	{
		GameObject obj = null;
		switch(type) 
		{
		case UnlockWindowType.UNLOCK_ZONE:
			obj = m_unlockZone;
			break;

		case UnlockWindowType.RANK_UP:
			obj = m_unlockRankUp;
			break;
			
		case UnlockWindowType.UNLOCK_WEAPON:
		// Weapon and utility unlocks share one prefab.
		case UnlockWindowType.UNLOCK_UTILITY:
			obj = m_unlockWeapon;
			break;

		case UnlockWindowType.UNLOCK_ZONE_COMPLETE_COLLECTION:
			obj = m_unlockZoneReward;
			break;


		case UnlockWindowType.UNLOCK_IAP_MONEY:
			obj = m_unlockIAPMoney;
			break;


		case UnlockWindowType.UNLOCK_IAP_DOUBLECOIN:
			obj = m_unlockIAPDoubleCoin;
			break;

		case UnlockWindowType.UNLOCK_IAP_ENERGYCAP:
			obj = m_unlockIAPEnergyCap;
			break;

		case UnlockWindowType.UNLOCK_IAP_GHOST:
			obj = m_unlockIAPGhost;
			break;

		case UnlockWindowType.UNLOCK_INGAME_CARD:
			obj = m_unlockInGameCards;
			break;

		case UnlockWindowType.UNLOCK_CARD_INFO:
			obj = m_unlockCardInfo;
			break;

		case UnlockWindowType.UNLOCK_COLLECTION_INFO:
			obj = m_unlockFinalCollectionRewardInfo;
			break;

		case UnlockWindowType.UNLOCK_MASTER_HUNTER:
			obj = m_unlockMasterHunter;
			break;
		case UnlockWindowType.UNLOCK_IAP_HUNTER_PACK:
			obj = m_unlockIAPHunterPack;
			break;
			
		}

		return obj;
	}
}
