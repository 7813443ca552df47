/*
 * Carries iCloud key-value change notices from native code into C#. The iCloudAgent singleton
 * receives a serialized change string, parses it into iCloudKeyValueChange entries, and passes one
 * iCloudExternalChange to its ExternalChanges callback, which GServiceBase sets in setupClient.
 * GServiceBase then converts the entries into an iCloudDataChanged whose values are text.
 * iCloudAgent's static Set/Get/Has/Delete/Save methods store nothing and return the default they
 * are given, or false. iCloudExtern declares the native entry points, and two small structs hold
 * key/value text and a purchase receipt.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;


/// <summary>
/// iCloud Data 가 변경되었을 시 리턴해줄 Data를 구조체로 정의... 
/// </summary>
public class iCloudDataChanged
{
    /// <summary>
	/// 변경된 이유를 enum 값으로 셋팅
	/// </summary>
	public iCloudChangeReason Reason;

    /// <summary>
    /// Key값에 따른 변경된 Data 
    /// </summary>
    public iCloudString[] ChangedValues;

    public override string ToString()
    {
        // Joins each change's text with newlines and adds none after the last one.
        string values = string.Empty;
        for (int i = 0; i < ChangedValues.Length; i++)
        {
            values += ChangedValues[i].ToString();
            if (i < ChangedValues.Length - 1)
                values += "\n";
        }

        return string.Format("[iCloudDataChanged]\nReason: {0}\nChangedValues: {1}",
                             Reason, values);
    }
}


public class iCloudAgent : MonoBehaviour
{

    public delegate void CloudDataExternalChangesCallbackFunction(iCloudExternalChange change);
    public static bool AcceptJailbrokenDevices = true;
    protected static iCloudAgent mInstance;

    private CloudDataExternalChangesCallbackFunction externalChanges;

    public static iCloudAgent Instance
    {
        get
        {
            // The agent is created lazily on first access as a new GameObject named "iCloudAgent".
            // GServiceBase marks that object DontDestroyOnLoad.
            if (mInstance == null)
            {
                GameObject iCloudAgentGO = new GameObject("iCloudAgent");
                mInstance = iCloudAgentGO.AddComponent<iCloudAgent>();
            }
            return mInstance;
        }
    }

   
  


    /// <summary>
    /// External changes function.
    /// </summary>
    public CloudDataExternalChangesCallbackFunction ExternalChanges
    {
        get
        {
            return externalChanges;
        }
        set
        {
            externalChanges = value;
        }
    }

    public static void SetInt(string key, int value)
    {

    }

    /// <summary>
    /// The getters ignore the key and return the default they are given. The one-argument overloads
    /// use 0, 0 or an empty string as that default.
    /// </summary>
    public static int GetInt(string key, int defaultValue)
    {
        return defaultValue;
    }

    public static int GetInt(string key)
    {

        return GetInt(key, 0);
    }



    public static void SetFloat(string key, float value)
    {
 
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return defaultValue;
    }

    public static float GetFloat(string key)
    {
        return GetFloat(key, 0);
    }



    public static void SetString(string key, string value)
    {

    }

    public static string GetString(string key, string defaultValue)
    {
        return defaultValue;
    }

    public static string GetString(string key)
    {
        return GetString(key, string.Empty);
    }



    public static bool HasKey(string key)
    {
        // Always false, since the static accessors keep nothing.
        return false;
    }

    public static void DeleteKey(string key)
    {

    }

    public static void DeleteAll()
    {

    }



    public static void Save()
    {

    }


    /// <summary>
	/// 다른 Device 에서 저장된 내용이 업데이트되어 새로 가지고 들어올 때 발생하는 이벤트처리
	/// </summary>
	/// <param name="keyValues">Key values.</param>
	private void KeyValueStoreDidChangeExternally(string keyValues)
    {
        if (ExternalChanges == null)
            return;

        // Parse Serialized Key/Value Store For C#
        string[] fields = keyValues.Split(new char[] { '.' });

        int changedReason = int.Parse(fields[0]);
        int changedCount = int.Parse(fields[1]);

        int[] keyLength = new int[changedCount];
        int[] valueType = new int[changedCount];
        int[] valueLength = new int[changedCount];

        // Skips the reason and count fields plus their two dots. For "1.1.3.1.2.abc42" this gives
        // index 4, and after the loop adds 1+1+1+3 the index is 10, the start of the key "abc".
        int index = fields[0].Length + fields[1].Length + 2;

        for (int i = 0; i < changedCount; i++)
        {
            keyLength[i] = int.Parse(fields[i * 3 + 2]);
            valueType[i] = int.Parse(fields[i * 3 + 3]);
            valueLength[i] = int.Parse(fields[i * 3 + 4]);

            index += fields[i * 3 + 2].Length + fields[i * 3 + 3].Length + fields[i * 3 + 4].Length + 3;
        }

        var changes = new iCloudKeyValueChange[changedCount];

        for (int i = 0; i < changedCount; i++)
        {
            changes[i] = new iCloudKeyValueChange();

            // Keys and values are read by position and length from the original string, not from
            // the split fields.
            changes[i].Key = keyValues.Substring(index, keyLength[i]);
            index += keyLength[i];
            changes[i].NewValueType = (iCloudValueType)valueType[i];

            switch (changes[i].NewValueType)
            {
                case iCloudValueType.iCloudDataInt:
                    changes[i].NewValue = int.Parse(keyValues.Substring(index, valueLength[i]));
                    break;
                case iCloudValueType.iCloudDataFloat:
                    changes[i].NewValue = float.Parse(keyValues.Substring(index, valueLength[i]));
                    break;
                case iCloudValueType.iCloudDataString:
                    changes[i].NewValue = keyValues.Substring(index, valueLength[i]);
                    break;
                default:
                    changes[i].NewValue = null;
                    break;
            }

            // The value length is skipped only when the type code is nonzero. A code of 0 is
            // treated as having no value text.
            index += valueType[i] != 0 ? valueLength[i] : 0;

        }


        var iCloudChange = new iCloudExternalChange()
        {
            Reason = (iCloudChangeReason)changedReason,
            ChangedKeyValues = changes
        };

        // Calls through Instance, so the callback set by GServiceBase.setupClient receives the
        // parsed change.
        if (iCloudAgent.Instance.ExternalChanges != null)
            iCloudAgent.Instance.ExternalChanges(iCloudChange);
    }
}




/// <summary>
/// 실제 Native C 함수 Import 를 대신해 줄 class
/// </summary>
public class iCloudExtern
{
    /// <summary>
    /// "__Internal" binds these methods to native code that is statically linked into the app, as
    /// on iOS.
    /// </summary>
    private const string importString = "__Internal";

    [DllImport(importString, EntryPoint = "CloudInit")]
    public static extern void CloudInit(bool logging);

    [DllImport(importString, EntryPoint = "CloudDataSetInt")]
    public static extern void CloudDataSetInt(string key, int value);

    [DllImport(importString, EntryPoint = "CloudDataGetInt")]
    public static extern bool CloudDataGetInt(string key, ref int value);

    [DllImport(importString, EntryPoint = "CloudDataSetFloat")]
    public static extern void CloudDataSetFloat(string key, float value);

    [DllImport(importString, EntryPoint = "CloudDataGetFloat")]
    public static extern bool CloudDataGetFloat(string key, ref float value);

    [DllImport(importString, EntryPoint = "CloudDataSetString")]
    public static extern void CloudDataSetString(string key, string value);

    /// <summary>
    /// The string comes back as an unmanaged pointer through the out parameter, not as a managed
    /// string.
    /// </summary>
    [DllImport(importString, EntryPoint = "CloudDataGetString")]
    public static extern bool CloudDataGetString(string key, out IntPtr value);

    [DllImport(importString, EntryPoint = "CloudDataHasKey")]
    public static extern bool CloudDataHasKey(string key);

    [DllImport(importString, EntryPoint = "CloudDataDeleteKey")]
    public static extern void CloudDataDeleteKey(string key);

    [DllImport(importString, EntryPoint = "CloudDataDeleteAll")]
    public static extern void CloudDataDeleteAll();

    [DllImport(importString, EntryPoint = "CloudDataSave")]
    public static extern void CloudDataSave();

    [DllImport(importString, EntryPoint = "FreeMemory")]
    public static extern void FreeMemory(IntPtr pointer);

    [DllImport(importString, EntryPoint = "IsJailbroken")]
    public static extern bool IsJailbroken();

}


/// <summary>
/// Holds one changed key and its new value as text. GServiceBase.onICloudChanged fills it.
/// </summary>
public struct iCloudString
{
    public string key, newValue;
    public override string ToString()
    {
        return string.Format("[iCloudString] [key:{0}] [new:{1}]"
            , key, newValue);
    }
}


public struct GooglePurchaseReceiptPayload
{
    public string json, signature;

    public string[] toArrayString()
    {
        // The signature always follows the JSON in the returned array.
        return new string[] { json, signature };
    }
}
