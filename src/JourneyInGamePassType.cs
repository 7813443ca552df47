/*
 * Fills the objective panel from the current JourneyManager pass type. Combo objectives show
 * m_comboType; the other types show m_spriteType with a sprite from one of four collections. Every
 * case writes a verb label, a target name and a target amount through setInfo. Pass type NONE, or
 * any type without a case, leaves the panel as it was.
 */
using UnityEngine;

public class JourneyInGamePassType : MonoBehaviour 
{
	public tk2dSpriteCollectionData m_fishCollectionData;
	public tk2dSpriteCollectionData m_obstacleCollectionData;
	public tk2dSpriteCollectionData m_itemCollectionData;
	public tk2dSpriteCollectionData m_commonCollectionData;

	public GameObject m_comboType;
	public tk2dSprite m_spriteType;
	public tk2dTextMesh m_txtPassLabel;
	public tk2dTextMesh m_txtPassName;
	public tk2dTextMesh m_txtPassAmount;

	/// <summary>
	/// size is handed to Util.FishSpriteScaleRatio. The named fish, named obstacle and save-fish
	/// sprites are rescaled on each call, while the two total types use fixed common sprites and
	/// are rescaled only when _resize is true.
	/// </summary>
	public void updateInfo(float size = 3.8f, bool _resize = false)
	{
		switch(JourneyManager.Instance.m_passType)
		{
			case GlobalDefination.JourneyPassType.COMBO:
				m_comboType.SetActive(true);
				m_spriteType.gameObject.SetActive(false);
				setInfo(Language.Get("JOURNEY_OBJ_MAKE", "in_game"), Language.Get("JOURNEY_OBJ_COMBO", "in_game"), JourneyManager.Instance.m_passAmount);
				break;
			case GlobalDefination.JourneyPassType.FISH_NAME:
				m_comboType.SetActive(false);
				m_spriteType.gameObject.SetActive(true);
				// m_passVar serves both as the fish_name language key and as the sprite name in
				// the fish collection, so one value names both.
				setInfo(Language.Get("JOURNEY_OBJ_KILL","in_game"), Language.Get(JourneyManager.Instance.m_passVar, "fish_name"), JourneyManager.Instance.m_passAmount);
				m_spriteType.SetSprite(m_fishCollectionData, JourneyManager.Instance.m_passVar);
				m_spriteType.scale = Util.FishSpriteScaleRatio(m_spriteType, size);
				break;
			case GlobalDefination.JourneyPassType.FISH_TOTAL:
				m_comboType.SetActive(false);
				m_spriteType.gameObject.SetActive(true);
				setInfo(Language.Get("JOURNEY_OBJ_KILL","in_game"), Language.Get("UI_OBMEVEL", "in_game"), JourneyManager.Instance.m_passAmount);
				m_spriteType.SetSprite(m_commonCollectionData, "ui_objective_fish_kill");
				if(_resize)
				{
					m_spriteType.scale = Util.FishSpriteScaleRatio(m_spriteType, size);
				}
				break;
			case GlobalDefination.JourneyPassType.MEDUSA_NAME:
				m_comboType.SetActive(false);
				m_spriteType.gameObject.SetActive(true);
				setInfo(Language.Get("JOURNEY_OBJ_KILL","in_game"), Language.Get(JourneyManager.Instance.m_passVar, "fish_name"), JourneyManager.Instance.m_passAmount);
				m_spriteType.SetSprite(m_obstacleCollectionData, JourneyManager.Instance.m_passVar);
				m_spriteType.scale = Util.FishSpriteScaleRatio(m_spriteType, size);
				break;
			case GlobalDefination.JourneyPassType.MEDUSA_TOTAL:
				m_comboType.SetActive(false);
				m_spriteType.gameObject.SetActive(true);
				setInfo(Language.Get("JOURNEY_OBJ_KILL","in_game"), Language.Get("JOURNEY_OBJ_MEDUSA", "in_game"), JourneyManager.Instance.m_passAmount);
				m_spriteType.SetSprite(m_commonCollectionData, "ui_objective_obstacle_kill");
				if(_resize)
				{
					m_spriteType.scale = Util.FishSpriteScaleRatio(m_spriteType, size);
				}
				break;
			case GlobalDefination.JourneyPassType.SAVE_FISH:
				m_comboType.SetActive(false);
				m_spriteType.gameObject.SetActive(true);
				setInfo(Language.Get("JOURNEY_OBJ_SAVE","in_game"), Language.Get("JOURNEY_OBJ_BABYFISH", "in_game"), JourneyManager.Instance.m_passAmount);
				// Save-fish reads its sprite from the item collection by m_passVar, but its
				// display name comes from a fixed key.
				m_spriteType.SetSprite(m_itemCollectionData, JourneyManager.Instance.m_passVar);
				m_spriteType.scale = Util.FishSpriteScaleRatio(m_spriteType, size);
				break;
		}
	}

	/// <summary>
	/// Each text mesh is optional and is skipped when unassigned. The amount uses "N0" grouping, so
	/// 12000 shows as 12,000 under a culture with comma separators.
	/// </summary>
	private void setInfo(string _label, string _name, int _targetAmount)
	{
		if(this.m_txtPassLabel != null)
		{
			Util.Settk2dTextMesh(this.m_txtPassLabel, _label);
		}

		if(this.m_txtPassName != null)
		{
			Util.Settk2dTextMesh(this.m_txtPassName, _name);
		}

		if(this.m_txtPassAmount != null)
		{
			Util.Settk2dTextMesh(this.m_txtPassAmount, _targetAmount.ToString("N0"));
		}
	}
}
