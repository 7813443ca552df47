using System.Collections;
using UnityEngine;

/// <summary>
/// A count badge on a button: updateStatus shows it with its number, or hides it at zero; it runs
/// whenever the badge becomes active. It pops in when it appears. m_selection is the shop page that
/// the button leads to.
/// </summary>
public abstract class BadgeManager : MonoBehaviour
{
	private const float POP_TIME = 0.3f;

	public tk2dTextMesh m_badgeText;
	public GameObject m_badgeObj;
	public GlobalDefination.ShopSelectionPage m_selection = GlobalDefination.ShopSelectionPage.NONE;

	public abstract void updateStatus();

	/// <summary>
	/// The badge counts again each time its screen shows it.
	/// </summary>
	void OnEnable()
	{
		updateStatus();
	}

	/// <summary>
	/// Grows the badge from nothing, a little past its size and back, in POP_TIME.
	/// </summary>
	protected IEnumerator PlayBadgeAnimation()
	{
		Transform badge = m_badgeObj.transform;
		for (float t = 0f; t < POP_TIME; t += Time.deltaTime)
		{
			float f = t / POP_TIME;
			badge.localScale = Vector3.one * (f + 0.3f * Mathf.Sin(Mathf.PI * f));
			yield return null;
		}
		badge.localScale = Vector3.one;
	}
}
