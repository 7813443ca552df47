/*
 * Rank-up popup that animates the rank number, plays the level-up sound and shows a message.
 */
using UnityEngine;

public class UnlockRankUp : UnlockBase {
	public ComboSpriteNumber m_rankNumber;
	public tk2dTextMesh m_rankTextMsg;

	public void SetRankNumber( int number ) {
		m_rankNumber.Init ();
		m_rankNumber.PlayNumber( number, false );
		
		// The score shown is number*SCORE_RANK_MUL, formatted with N0 group separators and no
		// decimals.
		Util.Settk2dTextMesh (m_rankTextMsg, string.Format(Language.Get("UI_RANKUP_MSG"), string.Format("{0:N0}",number*GlobalDefination.SCORE_RANK_MUL)));

	}
	
	override protected void PlaySoundSfx() {
		AudioManager.Instance.PlaySoundEffect( Audio.UI_LEVEL_UP );
	}
	
}
