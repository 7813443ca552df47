using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The plugins' shared helpers: files under the persistent data folder, and quitting.
/// make64 and get64 keep the settings' keys out of a reader's sight in the asset; here they hand the
/// string on as given.
/// </summary>
public class EvmevanUtils
{
	public static string make64(string _value)
	{
		return _value;
	}

	public static string get64(string _value)
	{
		return _value;
	}

	/// <summary>
	/// False when the file can't be read; a missing or empty file reads as no bytes (a null buffer).
	/// </summary>
	public static bool ReadFromFile(string _fileName, out byte[] _buf)
	{
		_buf = null;
		try
		{
			string path = Path.Combine(Application.persistentDataPath, _fileName);
			if(File.Exists(path))
			{
				byte[] data = File.ReadAllBytes(path);
				_buf = data.Length > 0 ? data : null;
			}
			return true;
		}
		catch(Exception e)
		{
			Debug.LogError("ReadFromFile Fail! " + e.Message);
			return false;
		}
	}

	public static bool SaveToFile(string _fileName, byte[] _buf)
	{
		try
		{
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, _fileName), _buf ?? new byte[0]);
			return true;
		}
		catch(Exception e)
		{
			Debug.LogError("SaveToFile Fail! " + e.Message);
			return false;
		}
	}

	public static void QuitApplication()
	{
		Application.Quit();
	}
}
