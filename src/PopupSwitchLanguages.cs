/*
 * Lets the player pick a language from a list of flags and apply it. ReadyThePop marks the current
 * language's flag as selected by moving the highlight onto it and disabling it, and subscribes to
 * every flag's click. onFlagClicked moves the selection, and Apply restarts the language only when
 * the choice differs from the current one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSwitchLanguages : PopupBase 
{
	public Transform m_highlight;
	public List<LangFlag> m_flags;
	public tk2dUIDimItemAuto m_applyDimButton;
	public BoxCollider m_applyCollider;
	
	/// <summary>
	/// Index into m_flags of the chosen flag, set by ReadyThePop and onFlagClicked.
	/// </summary>
	protected int m_selectedIndex;
	
	public override void ReadyThePop()
	{
		base.ReadyThePop();
		for (int i=0; i<m_flags.Count; i++)
		{
			if (m_flags[i].m_code == Language.CurrentLanguage())
			{
				m_flags[i].setButtonAvailable(false);
				
				// The highlight sits 0.1 along negative z from the flag, so a flag at (2,1,0) puts
				// it at (2,1,-0.1).
				m_highlight.position = m_flags[i].m_transform.position + (new Vector3(0,0,-0.1f));
				m_selectedIndex = i;
			} else {
				m_flags[i].setButtonAvailable(true);
			}
			m_flags[i].m_onFlagClicked += onFlagClicked;
		}
	}
	
	private void onFlagClicked(LanguageCode code)
	{
		AudioManager.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		// An unknown code (index -1) or the already selected flag is ignored. Otherwise the old
		// flag is re-enabled, the highlight moves, and the new flag is disabled.
		int index = m_flags.FindIndex((LangFlag flag) => {	return flag.m_code == code;	});
		if (index == -1 || m_selectedIndex == index)
			return;
		
		m_flags[m_selectedIndex].setButtonAvailable(true);
		m_selectedIndex = index;
		
		m_highlight.transform.position = m_flags[m_selectedIndex].m_transform.position + (new Vector3(0,0,-0.1f));
		m_flags[m_selectedIndex].setButtonAvailable(false);
	}
	
	private void onApplyButtonClicked()
	{
		AudioManager.Instance.PlaySoundEffect(Audio.SFX_BUTTON_CLICK);
		
		// Only a different language starts resetLanguage, which runs on GameSystem's object and so
		// is not tied to this popup. Picking the current language just closes the popup.
		if (m_flags[m_selectedIndex].m_code != Language.CurrentLanguage())
		{
			Debug.Log("Changing Language ");
			GameSystem.Instance.StartCoroutine(GameSystem.Instance.resetLanguage(m_flags[m_selectedIndex].m_code));	
		} else {
			CloseThePop();
		}
	}
}
