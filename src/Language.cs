using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The game's texts in the player's language. Each language is one file in the Resources part of
/// Evmevan.LocalizationDefine.LANGUAGE_PATH, holding sheets of keys; Get without a sheet reads
/// "default". The chosen language lasts between runs.
/// </summary>
public static class Language
{
	private const string PATH = "Languages/";
	private const string DEFAULT_SHEET = "default";
	private const string LANGUAGE_KEY = "LANGUAGE_CODE";

	private static LanguageCode m_loadedCode;
	private static Dictionary<string, Dictionary<string, string>> m_sheets;

	public static LanguageCode CurrentLanguage()
	{
		LanguageCode code;
		if (!System.Enum.TryParse(PlayerPrefs.GetString(LANGUAGE_KEY, LanguageCode.EN.ToString()), out code))
			code = LanguageCode.EN;
		return code;
	}

	/// <summary>
	/// Chooses the language that Get reads from now on; what is on screen keeps its text until it
	/// is set again.
	/// </summary>
	public static void SwitchLanguage(LanguageCode code)
	{
		PlayerPrefs.SetString(LANGUAGE_KEY, code.ToString());
		PlayerPrefs.Save();
	}

	public static string Get(string key)
	{
		return Get(key, DEFAULT_SHEET);
	}

	/// <summary>
	/// A key missing from the sheet answers itself, with a warning.
	/// </summary>
	public static string Get(string key, string sheet)
	{
		LanguageCode code = CurrentLanguage();
		if (m_sheets == null || m_loadedCode != code)
		{
			TextAsset asset = Resources.Load<TextAsset>(PATH + code.ToString());
			m_sheets = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
			m_loadedCode = code;
		}
		Dictionary<string, string> texts;
		string text;
		if (m_sheets.TryGetValue(sheet, out texts) && texts.TryGetValue(key, out text))
			return text;
		Debug.LogWarning("Language: no text for " + key + " in sheet " + sheet + " (" + code + ")");
		return key;
	}
}
