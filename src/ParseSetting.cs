/*
 * Holds Parse server configuration and the signed-in user's login state for a Unity project.
 * ParseSetting lazily loads a settings asset from Resources and picks a server set by build type,
 * while ParseDefinition keeps the session token, user object id and FB ID, moving them between
 * PlayerPrefs and a version-prefixed login string. ParseDefinition also maps account types to
 * short provider names.
 */
using System;
using UnityEngine;

public class ParseSetting : ScriptableObject
{
	private const string settingAssetsName = "parseSettings";
	private const string settingPath = "EvmevanPlugin/ParseAgent/Resources";
	private const string settingExtension = ".asset";

	private static ParseSetting instance;

    [SerializeField]
    protected ParseServerSet[] serverSets;

    [UnityEngine.SerializeField, UnityEngine.HideInInspector]
    protected string debugServerSet;

    [UnityEngine.SerializeField, UnityEngine.HideInInspector]
    protected string releaseServerSet;

    protected bool finalLogEnabled;
		
	/// <summary>
	/// Loaded on first access and cached; if no "parseSettings" asset is found in Resources, an
	/// empty instance is created in its place, so callers never get null here.
	/// </summary>
	private static ParseSetting Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load(settingAssetsName) as ParseSetting;
				if (instance == null)
				{
					instance = ScriptableObject.CreateInstance<ParseSetting>();
				}
			}
			
			return instance;
		}
	}

    public static bool isLogging
    {
        get{ return Instance.finalLogEnabled; }
    }

    /// <summary>
    /// Entries are checked in array order; in a debug build an entry is returned if its name
    /// matches either the debug or the release set name, so whichever matching entry comes first
    /// wins. Release builds only match the release name.
    /// </summary>
    public static ParseServerSet CurrentServerSet
    {
        get
        {
            for (int i = 0; i < Instance.serverSets.Length; i++)
            {
                if (Debug.isDebugBuild && Instance.serverSets[i].name == Instance.debugServerSet)
                {
                    return Instance.serverSets[i];
                }
                else if (Instance.serverSets[i].name == Instance.releaseServerSet)
                {
                    return Instance.serverSets[i];
                }
            }

            Debug.LogWarningFormat("[ParseAgent]Parse Server Set not found!");
            // Logs a warning and returns the type's default value when no entry matches.
            return default(ParseServerSet);
        }
    }
}

public class ParseDefinition {
    public static string VERSION = "1.0.0";
    public static string SESSION_TOKEN = "PFS_SEC_TOK";
    public static string USER_OBJ_ID = "PFS_OBJ_IND";
    public static string PF_FB_ID = "PFS_FAB_IDD";
        
    public ParseDefinition() {
        m_secTok = string.Empty;
        m_objId = string.Empty;
        m_fbId = string.Empty;
    }

    //session token
    public string m_secTok {
        get;
        private set;
    }

    //Parse user object id
    public string m_objId {
        get;
        private set;
    }

    //FB ID that user bound when loggedin
    public string m_fbId {
        get;
        private set;
    }

    public void loadSettingFromPrefs()
    {
        m_secTok = PlayerPrefs.GetString(SESSION_TOKEN, string.Empty);
        m_objId = PlayerPrefs.GetString(USER_OBJ_ID, string.Empty);
        m_fbId = PlayerPrefs.GetString(PF_FB_ID, string.Empty);
    }

    /// <summary>
    /// Joins the fields with semicolons, e.g. "1.0.0;tok;id7;fb9".
    /// </summary>
    public string getLoginData() {
        return $"{VERSION};{m_secTok};{m_objId};{m_fbId}";
    }
    
    /// <summary>
    /// Expects at least four semicolon-separated parts; the fields are replaced only when the first
    /// part equals VERSION, otherwise they stay as they were.
    /// </summary>
    public void setLoginData(string _data) {
        string[] splits = _data.Split(';');
        if (splits[0] == VERSION) {
            m_secTok = splits[1];
            m_objId = splits[2];
            m_fbId = splits[3];
        }
    }

    //set session token
    public void setSecTok(string _secTok) {
        m_secTok = _secTok;
    }
    
    //set Parse user object id
    public void setObjId(string _objId) {
        m_objId = _objId;
    }

    //set FB ID that user bound when loggedin
    public void setFbId(string _fbId) {
        m_fbId = _fbId;
    }

    //save setting to PlayerPrefs
    public void Save() {
        PlayerPrefs.SetString(SESSION_TOKEN, m_secTok);
        PlayerPrefs.SetString(USER_OBJ_ID, m_objId);
        PlayerPrefs.SetString(PF_FB_ID, m_fbId);
        // Flushes all three keys to storage at once.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Assigns all three values first, then persists them with one Save call.
    /// </summary>
    public void saveNewSetting (string _secTok, string _objId, string _fbId) {
        setSecTok(_secTok);
        setObjId(_objId);
        setFbId(_fbId);
        Save();
    }

    public static string convertParseTypeToString (ParseAccountType _type)
    {
        switch (_type)
        {
            case ParseAccountType.FACEBOOK:
                return "facebook";
            case ParseAccountType.GAME_CENTER:
                return "gcenter";
            case ParseAccountType.GOOGLE_PLAY_GAMES:
                return "gpgames";
            case ParseAccountType.ANONYMOUS:
                return "anonymous";
            case ParseAccountType.XIAO_MI:
                return "xiaomi";
            // Any unlisted account type falls back to "anonymous".
            default:
                return "anonymous";
        }
    }
}
