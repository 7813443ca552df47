using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the data that the plugins store or send (cloud saves, the account file, purchase
/// contents) with AES under a key made from the given secret; each result carries its own IV.
/// </summary>
public class ISec
{
	private readonly byte[] m_key;

	public ISec(string _secret)
	{
		using(SHA256 sha = SHA256.Create())
		{
			m_key = sha.ComputeHash(Encoding.UTF8.GetBytes(_secret ?? string.Empty));
		}
	}

	public byte[] Encrypt(string _text)
	{
		using(Aes aes = Aes.Create())
		{
			aes.Key = m_key;
			aes.GenerateIV();
			using(MemoryStream stream = new MemoryStream())
			{
				stream.Write(aes.IV, 0, aes.IV.Length);
				using(CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					byte[] plain = Encoding.UTF8.GetBytes(_text);
					crypto.Write(plain, 0, plain.Length);
				}
				return stream.ToArray();
			}
		}
	}

	/// <summary>
	/// False, with an empty result, for data that this key did not encrypt.
	/// </summary>
	public bool TryDecrypt(byte[] _data, out string _text)
	{
		_text = string.Empty;
		try
		{
			using(Aes aes = Aes.Create())
			{
				aes.Key = m_key;
				byte[] iv = new byte[aes.BlockSize / 8];
				if(_data == null || _data.Length <= iv.Length)
				{
					return false;
				}
				Array.Copy(_data, iv, iv.Length);
				aes.IV = iv;
				byte[] plain = aes.CreateDecryptor().TransformFinalBlock(_data, iv.Length, _data.Length - iv.Length);
				_text = Encoding.UTF8.GetString(plain);
				return true;
			}
		}
		catch(CryptographicException)
		{
			return false;
		}
	}

	public bool TryDecryptS(string _data, out string _text)
	{
		_text = string.Empty;
		if(string.IsNullOrEmpty(_data))
		{
			return false;
		}
		try
		{
			return TryDecrypt(Convert.FromBase64String(_data), out _text);
		}
		catch(FormatException)
		{
			return false;
		}
	}
}
