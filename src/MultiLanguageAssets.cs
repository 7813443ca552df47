/// <summary>
/// One language's fonts and sprite collections, in the order of MultiLanguageSetting's names.
/// </summary>
[System.Serializable]
public class MultiLanguageAssets
{
	public LanguageCode m_code;
	public tk2dFontData[] m_fonts;
	public tk2dSpriteCollectionData[] m_spriteCollections;
}
