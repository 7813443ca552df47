/*
 * Static helpers that share no state beyond the two base-size fields. Some set textures, scale and
 * position on Unity objects. Others transform values: reversible int masking, MD5 hex digests and
 * per-frame easing. The rest pick or parse data through weighted random choice and LitJson array
 * reading.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

public class Util
{
	public static float m_baseWidth = 320f;

	public static float m_baseHeight = 480f;

	public static void setTexture(ref GameObject obj, string texture_name)
	{
		// The name is loaded from under Texture/; if nothing loads, the as-cast yields null and
		// the material loses its texture.
		obj.GetComponent<MeshRenderer>().material.mainTexture = Resources.Load("Texture/" + texture_name) as Texture2D;
	}

	public static void setTexture(ref GameObject obj, Texture2D texture)
	{
		obj.GetComponent<MeshRenderer>().material.mainTexture = texture;
	}

	public static void setSize(ref GameObject obj, float w, float h)
	{
		obj.transform.localScale = new Vector3(w, h, 1f);
	}

	public static void setPosition(ref GameObject obj, float x, float y)
	{
		obj.transform.position = new Vector3(x, y, obj.transform.position.z);
	}

	public static int encryptInt(int _input)
	{
		// A reversible pair: encryptInt(5) is ~15 = -16, and decryptInt(-16) is 15 - 10 = 5.
		return ~(_input + 10);
	}

	public static int decryptInt(int _input)
	{
		return ~_input - 10;
	}

	public static string getMd5Hash(string input)
	{
		using MD5 md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			// x2 writes each byte as two lowercase hex digits, so the 16-byte digest becomes 32
			// characters.
			stringBuilder.Append(hash[i].ToString("x2"));
		}
		return stringBuilder.ToString();
	}

	public static bool verifyMd5Hash(string input, string hash)
	{
		string md5Hash = getMd5Hash(input);
		StringComparer ordinal = StringComparer.OrdinalIgnoreCase;
		// The comparison ignores case, so a digest stored in uppercase still matches.
		if (ordinal.Compare(md5Hash, hash) == 0)
		{
			return true;
		}
		return false;
	}

	public static Vector3 Gettk2dSpriteSize(GameObject go)
	{
		return go.GetComponent<tk2dBaseSprite>().GetBounds().size;
	}

	public static Vector3 Gettk2dSpriteScale(GameObject go)
	{
		return go.GetComponent<tk2dBaseSprite>().scale;
	}

	public static void Settk2dTextMesh(tk2dTextMesh textMesh, string text)
	{
		textMesh.text = text;
		textMesh.maxChars = textMesh.text.Length;
	}

	public static bool IsOnInspectorChangedOnly
	{
		get
		{
			return Application.isEditor && !Application.isPlaying;
		}
	}

	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		float gap = targetValue - currentValue;
		// Moves speed × deltaTime of the remaining gap, so steps shrink near the target; for
		// example, 0 toward 10 at speed 5 and deltaTime 0.02 gives 1.
		currentValue += gap * speed * Time.deltaTime;
		return currentValue;
	}

	public static long LongUpdate(long currentValue, long targetValue, float speed)
	{
		long step = (long)((targetValue - currentValue) * Time.deltaTime * speed);
		// Truncation toward zero can give 0, e.g. a gap of 30 with deltaTime 0.016 and speed 2
		// gives 0.96; the step is then one unit toward the target, and none at the target.
		step = ((step != 0) ? step : Math.Sign(targetValue - currentValue));
		currentValue += step;
		return currentValue;
	}

	public static Vector3 FishSpriteScaleRatio(tk2dBaseSprite sprite, float r = 2.8f)
	{
		// Only shrinks: untrimmed width 5.6 gives 2.8 / 5.6 = 0.5, while width 2 gives 1.4 and
		// keeps scale one.
		float ratio = r / sprite.GetUntrimmedBounds().size.x;
		Vector3 scale = Vector3.one;
		if (ratio < 1f)
		{
			scale = new Vector3(ratio, ratio, 1f);
		}
		return scale;
	}

	public static Vector3 FishSpriteScaleRatioY(tk2dBaseSprite sprite, float r = 2f)
	{
		float ratio = r / sprite.GetBounds().size.y;
		Vector3 scale = Vector3.one;
		if (ratio < 1f)
		{
			scale = new Vector3(ratio, ratio, 1f);
		}
		return scale;
	}

	public static void RemoveAt<T>(ref T[] arr, int index)
	{
		// Later elements shift left one place before the last slot is dropped; an empty array
		// makes Array.Resize throw on length -1.
		for (int i = index; i < arr.Length - 1; i++)
		{
			arr[i] = arr[i + 1];
		}
		Array.Resize(ref arr, arr.Length - 1);
	}

	public static int Choose(float[] probs)
	{
		float total = 0f;
		foreach (float weight in probs)
		{
			total += weight;
		}
		// Each weight is subtracted until the roll fits; for example, {1, 3} with roll 2.5 skips
		// index 0 (1.5 left) and returns 1. The fall-through covers a roll equal to the total.
		float roll = UnityEngine.Random.value * total;
		for (int j = 0; j < probs.Length; j++)
		{
			if (roll < probs[j])
			{
				return j;
			}
			roll -= probs[j];
		}
		return probs.Length - 1;
	}

	public static int Choose(int[] probs)
	{
		int total = 0;
		foreach (int weight in probs)
		{
			total += weight;
		}
		// The roll is truncated, so weights {1, 3} give rolls 0 to 4, and a roll of 4 returns the
		// last index.
		int roll = (int)(UnityEngine.Random.value * total);
		for (int j = 0; j < probs.Length; j++)
		{
			if (roll < probs[j])
			{
				return j;
			}
			roll -= probs[j];
		}
		return probs.Length - 1;
	}

	public static void PrintJson(string json)
	{
		JsonReader jsonReader = new JsonReader(json);
		Console.WriteLine("{0,14} {1,10} {2,16}", "Token", "Value", "Type");
		Console.WriteLine(new string('-', 42));
		while (jsonReader.Read())
		{
			string typeName = (jsonReader.Value != null) ? jsonReader.Value.GetType().ToString() : string.Empty;
			Console.WriteLine("{0,14} {1,10} {2,16}", jsonReader.Token, jsonReader.Value, typeName);
		}
	}

	public static T[] readData<T>(string _json)
	{
		T[] result = null;
		try
		{
			// A JsonException is logged and null returned, so callers must handle null; other
			// exceptions propagate.
			result = JsonMapper.ToObject<T[]>(_json);
		}
		catch (JsonException ex)
		{
			Debug.LogError(ex);
		}
		return result;
	}
}
