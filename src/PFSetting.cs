using System;
using System.Text;

using UnityEngine;

/// <summary>
/// In-memory copy of the three login fields, mirrored to PlayerPrefs only by Save.
/// </summary>
public class PFSetting 
{
	/// initial version (0) -> "0;SessionToken;ObjectId;FacebookId"
	private const string VERSION = "0";

	/// <summary>
	/// Renaming these keys orphans every login already stored on devices.
	/// </summary>
	public static string SESSION_TOKEN	= "PFS_SEC_TOK";
	public static string USER_OBJ_ID	= "PFS_OBJ_IND";
	public static string PF_FB_ID		= "PFS_FAB_IDD";

	public string m_secTok { get; private set; }
	public string m_objId { get; private set; }
	public string m_fbId { get; private set; }

	public PFSetting()
	{
		m_secTok = string.Empty;
		m_objId = string.Empty;
		m_fbId = string.Empty;
	}

	public void loadSettingFromPrefs()
	{
		m_secTok = PlayerPrefs.GetString (SESSION_TOKEN, string.Empty);
		m_objId = PlayerPrefs.GetString (USER_OBJ_ID, string.Empty);
		m_fbId = PlayerPrefs.GetString (PF_FB_ID, string.Empty);
	}

	/// <summary>
	/// Gets the login data.
	/// 
	/// [Version];[SessionToken];[objectId];[FacebookId]
	/// </summary>
	/// <returns>The login data.</returns>
	public string getLoginData()
	{
		// Example: token "abc", id "xyz", no Facebook id gives "0;abc;xyz;". A field holding ';'
		// would not parse back the same.
		return string.Format("{0};{1};{2};{3}", VERSION, m_secTok, m_objId, m_fbId);
	}

	/// <summary>
	/// Sets the login data.
	/// Version has to be 0, else this setting will be ignore
	/// </summary>
	/// <param name="_data">Data.</param>
	public void setLoginData(string _data)
	{
		string[] fields = _data.Split(';');
		// Split always yields at least one element, so index 0 is safe. Extra fields are ignored,
		// and a wrong version or fewer than 4 parts leaves all fields unchanged.
		if(fields[0] == VERSION && fields.Length >= 4)
		{
			m_secTok = fields[1];
			m_objId = fields[2];
			m_fbId = fields[3];
		}
	}

	public void setSecTok(string _secTok)
	{
		m_secTok = _secTok;
	}

	public void setObjId(string _objId)
	{
		m_objId = _objId;
	}

	public void setFbId(string _fbId)
	{
		m_fbId = _fbId;
	}

	/// <summary>
	/// Save this instance.
	/// Saving to Prefs 
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetString (SESSION_TOKEN, m_secTok);
		PlayerPrefs.SetString (USER_OBJ_ID, m_objId);
		PlayerPrefs.SetString (PF_FB_ID, m_fbId);
		// This flushes prefs to disk right away, not only on quit.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Saves the new setting.
	/// to be easier handled without 2 methods doing same method
	/// </summary>
	/// <param name="_secTok">Sec tok.</param>
	/// <param name="_objId">Object identifier.</param>
	/// <param name="_fbId">Facebook identifier.</param>
	public void saveNewSetting(string _secTok, string _objId, string _fbId)
	{
		setSecTok(_secTok);
		setObjId(_objId);
		setFbId(_fbId);
		Save();
	}

}
