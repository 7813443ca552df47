using UnityEngine;

/// <summary>
/// A language's flag in the language popup: a tap tells the popup which language it stands for.
/// </summary>
public class LangFlag : MonoBehaviour
{
	public LanguageCode m_code;
	public Transform m_transform;
	public tk2dUIItem m_button;

	public System.Action<LanguageCode> m_onFlagClicked;

	/// <summary>
	/// The chosen language's flag takes no taps.
	/// </summary>
	public void setButtonAvailable(bool _available)
	{
		m_button.GetComponent<Collider>().enabled = _available;
	}

	void OnFlagClicked()
	{
		if (m_onFlagClicked != null)
		{
			m_onFlagClicked(m_code);
		}
	}
}
