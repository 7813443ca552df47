/*
 * Shows a journey level label and one HighScoreItem, falling back to the item's dash-filled empty
 * state when there is no best score.
 */
using System.Xml.Serialization;
using UnityEngine;

public class JourneyHighScores : MonoBehaviour {
    #region Public Member

    public tk2dTextMesh m_txtLvl;
    public HighScoreItem m_highScore;

    #endregion
    #region Public Method

    public void setLevel(int lvl) {
        Util.Settk2dTextMesh(m_txtLvl, string.Format(Language.Get("UI_JOURNEY_LEVEL", "in_game"), lvl.ToString("N0")));
    }

    public void setHighScore(BestScoreStruct _bestScore) {
        // A null score takes the empty branch instead of being read.
        if (_bestScore != null) {
            m_highScore.setScore(_bestScore);
        }
        else {
            m_highScore.setEmpty();
        }
    }
    #endregion
}
