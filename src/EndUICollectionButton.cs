/*
 * Shows a map's collection progress on the end screen as a count and a clipped progress bar,
 * animating from the count given at setup up to the map's current kill-data count. init plays the
 * map's reward animation and disables the collider, setInitialFishTypeCount sets the starting
 * display, and addNewFishTypeCount then either animates or calls the callback at once. If
 * checkisUnlocked has flagged the map as completed, the lock animation and a queued popup run
 * before the callback, which then fires from the popup's finish event.
 */
using System.Collections;
using UnityEngine;

public class EndUICollectionButton : MonoBehaviour
{
	public BoxCollider m_collider;

	public tk2dSpriteAnimator m_rewardItems;

	public tk2dSpriteAnimator m_lock;

	public tk2dTextMesh m_textMesh;

	public tk2dClippedSprite m_progressBar;

	protected GlobalDefination.GameMap m_mapId;

	protected GlobalDefination.onVoidFunction m_callback;

	protected int m_startNum;

	protected int m_totalNum;

	protected int m_endNum;

	protected bool m_isUnlocked;

	public void init(GlobalDefination.GameMap _mapId)
	{
		m_mapId = _mapId;
		m_rewardItems.Play(FishManager.Instance.getPowerItemDataFromMap(m_mapId).ani_name);
		setButtonEnabled(false);
	}

	public void checkisUnlocked()
	{
		m_isUnlocked = FishManager.Instance.checkOnceCompleteGame(m_mapId);
	}

	public void setInitialFishTypeCount(int _currentCount, int _currentTotal)
	{
		m_startNum = _currentCount;
		m_totalNum = _currentTotal;
		// A full collection shows the achieved text and hides the lock, leaving the bar unclipped.
		if (m_startNum >= m_totalNum)
		{
			m_textMesh.text = Language.Get("UI_ACHIEVE", "in_game");
			m_lock.gameObject.SetActive(false);
			return;
		}
		m_textMesh.text = $"{m_startNum}/{m_totalNum}";
		m_progressBar.ClipRect = new Rect(0f, 0f, (float)m_startNum / m_totalNum, 1f);
	}

	public void addNewFishTypeCount(GlobalDefination.onVoidFunction _func)
	{
		m_callback = _func;
		m_endNum = GameDataManager.getFishKillDataFromMap(m_mapId).Count;
		// With no new entries the callback runs at once and is cleared, so it fires a single time.
		if (m_endNum > m_startNum)
		{
			StartCoroutine(runNumber());
			return;
		}
		m_callback();
		m_callback = null;
	}

	private IEnumerator runNumber()
	{
		Rect _percent = new Rect(0f, 0f, (float)m_startNum / m_totalNum, 1f);
		int _num = m_endNum - m_startNum;
		float _interval = 1f;
		// This is one entry's share of the bar, e.g. total 10 gives 0.1, and it is also the
		// seconds waited per tick.
		float _step = (float)_num / m_totalNum / _num;
		// Small shares are clamped so ticks add several entries: total 100, start 10, end 20 gives
		// step 0.01, clamped to 0.02, so interval 2 and 5 ticks show 12, 14 … 20.
		if (_step <= 0.02f)
		{
			_step = 0.02f;
			_interval = _num / ((float)_num / m_totalNum / _step);
			_num = (int)((float)_num / m_totalNum / _step);
		}
		for (int i = 1; i <= _num; i++)
		{
			yield return new WaitForSeconds(_step);
			m_textMesh.text = $"{m_startNum + (int)(i * _interval)}/{m_totalNum}";
			_percent.width += _step;
			m_progressBar.ClipRect = _percent;
		}
		// Clamped steps can stop short of the end count, so the text and bar finish on it.
		m_textMesh.text = $"{m_endNum}/{m_totalNum}";
		_percent.width = (float)m_endNum / m_totalNum;
		m_progressBar.ClipRect = _percent;
		onPercentRun();
	}

	private void onPercentRun()
	{
		if (m_isUnlocked)
		{
			StartCoroutine(showUnlockEvent());
			return;
		}
		m_textMesh.text = $"{m_endNum}/{m_totalNum}";
		m_callback();
		m_callback = null;
	}

	private IEnumerator showUnlockEvent()
	{
		m_textMesh.text = Language.Get("UI_ACHIEVE", "in_game");
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_BOOST_UNLOCK);
		m_lock.Play();
		yield return new WaitForSeconds(0.6f);
		m_lock.gameObject.SetActive(false);
		UnlockZoneComplete _popScript = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_ZONE_COMPLETE_COLLECTION, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockZoneComplete;
		_popScript.setZone(m_mapId);
		// The subscription follows the popup opening, and onShownUnlockDone removes it after one
		// finish event.
		Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent += onShownUnlockDone;
	}

	private void onShownUnlockDone()
	{
		Singleton<UnlockSystem>.Instance.m_popUpFinishRunEvent -= onShownUnlockDone;
		if (m_callback != null)
		{
			m_callback();
			m_callback = null;
		}
	}

	public void setButtonEnabled(bool _onOff)
	{
		m_collider.enabled = _onOff;
	}

	protected void onFinalCollectionRewardClicked()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// Opens a queued info popup for this button's map.
		UnlockFinalCollectionInfo infoPop = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_COLLECTION_INFO, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockFinalCollectionInfo;
		infoPop.setMapId(m_mapId);
	}
}
