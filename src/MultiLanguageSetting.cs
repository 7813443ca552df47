using UnityEngine;

/// <summary>
/// The fonts and sprite collections of each language, as set in the editor. Localized texts and
/// sprites ask for one by name and get the current language's.
/// </summary>
public class MultiLanguageSetting : MonoSingleton<MultiLanguageSetting>
{
	// The names asked for; each language lists its assets in this order.
	public string[] m_fontNames;
	public string[] m_spriteCollectionNames;
	public MultiLanguageAssets[] m_languages;

	public tk2dFontData getFontData(string _name)
	{
		MultiLanguageAssets assets = getCurrentAssets();
		return getAsset(assets != null ? assets.m_fonts : null, System.Array.IndexOf(m_fontNames, _name), _name);
	}

	public tk2dSpriteCollectionData getSpriteCollectionData(string _name)
	{
		MultiLanguageAssets assets = getCurrentAssets();
		return getAsset(assets != null ? assets.m_spriteCollections : null, System.Array.IndexOf(m_spriteCollectionNames, _name), _name);
	}

	protected MultiLanguageAssets getCurrentAssets()
	{
		LanguageCode code = Language.CurrentLanguage();
		for (int i = 0; i < m_languages.Length; i++) {
			if (m_languages[i].m_code == code) {
				return m_languages[i];
			}
		}
		return null;
	}

	protected T getAsset<T>(T[] _list, int _index, string _name) where T : Object
	{
		if (_list == null || _index < 0 || _index >= _list.Length) {
			Debug.LogError("MultiLanguageSetting: no " + typeof(T).Name + " " + _name + " for " + Language.CurrentLanguage());
			return null;
		}
		return _list[_index];
	}
}
