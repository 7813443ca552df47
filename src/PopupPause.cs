/*
 * The in-game pause popup, built on the settings popup. Showing it pauses the game and silences
 * loop sounds. Closing it records how it closed in m_pausedState, and TerminatePop reads that
 * state to either return to the main menu or run a ready countdown before resuming.
 */
using UnityEngine;

public class PopupPause : PopupSettings {

	private enum PopupPauseState{
		RESUME,
		HOME,
		NONE
	}

	private GameObject m_readyCounter;
	public System.Action m_onCallback;
	/// <summary>
	/// Static, so every pause popup shares it; the countdown checks it so play does not resume if a
	/// pause popup has reopened in the meantime.
	/// </summary>
	private static bool m_isShowing = true;
	private PopupPauseState m_pausedState = PopupPauseState.NONE;

	public CardItem[] m_inUsedPowerCards;
	public JourneyInGameInfo m_journeyGameInfo;

	public Collider m_homeBtnCollider;
	public tk2dUIDimItem m_homeBtnDimItem;

	/// <summary>
	/// Left empty, which replaces the base Start.
	/// </summary>
	override protected void Start(){
	}

	public override void ReadyThePop(){
		base.ReadyThePop();
		updateSoundStatus();
		updateMusicStatus();

		// Slots match CardSystem.m_usedCards by index, and "-1" marks an empty slot that is shown
		// as unavailable.
		for( int i = 0 ; i < m_inUsedPowerCards.Length ; i++ ){
			m_inUsedPowerCards[i].setId(MonoSingleton<CardSystem>.Instance.m_usedCards[i]);
			m_inUsedPowerCards[i].setAvailable( MonoSingleton<CardSystem>.Instance.m_usedCards[i] != "-1" );
		}

		if( m_journeyGameInfo != null ){
			m_journeyGameInfo.updateInfo();
			m_journeyGameInfo.setItIn();
		}

		// The tutorial keeps the home button dimmed and inert.
		if( GameSystem.Instance.CurrentScene == GlobalDefination.GameScene.TUTORIAL){
			m_homeBtnCollider.enabled = false;
			m_homeBtnDimItem.setDim();
		}

	}

	override protected void OnShowActivePop(){
		base.OnShowActivePop();
		GameSystem.setPause(true);
		m_isShowing = true;
		MonoSingleton<AudioManager>.Instance.TemporaryStopAllLoopSound();
	}
	
	public void Resume(){
		m_pausedState = PopupPauseState.RESUME;
		CloseThePop();
	}
	
	/// <summary>
	/// Sets HOME rather than a restart state, so TerminatePop loads the main menu with MenuState
	/// set to BOOST.
	/// </summary>
	private void Restart(){
		GameSystem.Instance.MenuState = MainMenuState.BOOST;
		m_pausedState = PopupPauseState.HOME;
		MonoSingleton<AudioManager>.Instance.StopAllLoopSound();
		MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);
		CloseThePop();
	}
	
	override protected void TerminatePop(){
		base.TerminatePop();
		switch( m_pausedState ){
			case PopupPauseState.HOME:
				GameSystem.Instance.LoadScene( GlobalDefination.GameScene.MAIN_MENU , true);
				GameSystem.setTimeScaleResume();
				break;
			
			case PopupPauseState.RESUME:
				m_readyCounter = Instantiate(MonoSingleton<PrefabManager>.Instance.m_readyCounter);
				m_readyCounter.GetComponent<ReadyCounter>().m_onTimeUpCallback += OnCounterTimeUp;
				MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive(true);
			break;
		}
		
		if( m_onCallback != null ){
			m_onCallback();
		}
		m_isShowing = false;
		
	}
	
	void OnCounterTimeUp(){
		Destroy(m_readyCounter);
		MonoSingleton<PlayerControlSystem>.Instance.m_mineIndicator.SetActive(false);
		if( !m_isShowing ){
			GameSystem.setResume(true);
			MonoSingleton<AudioManager>.Instance.ResumeAllLoopSound();
		}
	}
	
	
}
