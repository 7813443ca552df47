/*
 * Fills one high-score row's score, weapon, date and cards from a BestScoreStruct, or blanks them.
 * The indexed overloads print a one-based rank through the STAT_LINEPART format, while the
 * unindexed ones print the bare score or a dash.
 */
using System.Xml.Serialization;
using UnityEngine;

public class HighScoreItem : MonoBehaviour {
    #region Public Member

    public StatisticCards m_cards;

    public tk2dTextMesh m_txtScore;
    public tk2dTextMesh m_txtDate;
    public tk2dTextMesh m_txtWeapon;
    
    #endregion

    public void setScores(int _index, BestScoreStruct _bestScore)
    {
        // Rank is index plus one, so index 0 shows as 1; N0 groups thousands with no decimals, so
        // 12345 becomes 12,345 in an English culture.
        Util.Settk2dTextMesh(m_txtScore, string.Format(Language.Get("STAT_LINEPART"), _index + 1, _bestScore.score.ToString("N0")));
        Util.Settk2dTextMesh(m_txtWeapon, Language.Get(_bestScore.weapon.ToString(), "shop"));
        Util.Settk2dTextMesh(m_txtDate, _bestScore.date);
        m_cards.setCards(_bestScore.cards);
    }
    public void setEmpty(int _index) {
        // Keeps the rank but puts an empty string in the score slot.
        m_txtScore.text = string.Format(Language.Get("STAT_LINEPART"), _index + 1, string.Empty);
        m_txtWeapon.text = string.Empty;
        m_txtDate.text = string.Empty;
        m_cards.setEmpty();
    }

    public void setScore(BestScoreStruct _bestScore) {
        Util.Settk2dTextMesh(m_txtScore, _bestScore.score.ToString("N0"));
        Util.Settk2dTextMesh(m_txtWeapon, Language.Get(_bestScore.weapon.ToString(), "shop"));
        Util.Settk2dTextMesh(m_txtDate, _bestScore.date);
        m_cards.setCards(_bestScore.cards);
    }
    public void setEmpty() {
        m_txtScore.text = "-";
        m_txtWeapon.text = string.Empty;
        m_txtDate.text = string.Empty;
        m_cards.setEmpty();
    }
}
