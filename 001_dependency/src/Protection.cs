/*
 * Holds the RSA public key, read from an XML resource when the singleton wakes, and uses it to
 * encrypt identifiers and per-session AES keys. GenerateSessionAes creates the shared AES object,
 * makes a fresh key and wraps it with RSA for the server. Decrypt later uses that object with the
 * same key and IV, so GenerateSessionAes must run first.
 */
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;

public class Protection : MonoBehaviour
{
	public class ProtectionInfo
	{
		public byte[] aes_key;

		public byte[] IV;

		public byte[] aes_sec_key;
	}

	private static RSACryptoServiceProvider csp;

	private static AesCryptoServiceProvider aes;

	private static Protection _instance;

	public static Protection Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("Protection").AddComponent<Protection>();
				Object.DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			return;
		}
		_instance = this;
		RSAParameters prk = LoadRsa();
		csp = new RSACryptoServiceProvider();
		csp.ImportParameters(prk);
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	private static RSAParameters LoadRsa()
	{
		TextAsset text = Resources.Load("public_rsa") as TextAsset;

		MemoryStream ms = new MemoryStream(text.bytes);
		XmlSerializer xs = new XmlSerializer(typeof(RSAParameters));
		return (RSAParameters)xs.Deserialize(ms);
	}

	public ProtectionInfo GenerateSessionAes()
	{
		if (aes == null)
		{
			aes = new AesCryptoServiceProvider();

			KeySizes[] validSizes = aes.LegalKeySizes;
			if (validSizes.Length == 0)
				return null;

			int newSize = 0;
			KeySizes keySize = validSizes[0];
			if (keySize.SkipSize != 0)
			{
				// Picks a random legal step capped at 128 bits: for 128 to 256 in steps of 64, cnt
				// is 2, the pick is 128, 192 or 256, and Min makes it 128.
				int cnt = (keySize.MaxSize - keySize.MinSize) / keySize.SkipSize;
				newSize = keySize.MinSize + Random.Range(0, cnt + 1) * keySize.SkipSize;
				newSize = Mathf.Min(newSize, 128);
			}
			else
			{
				newSize = keySize.MaxSize;
			}
			aes.KeySize = newSize;
		}

		ProtectionInfo pInfo = new ProtectionInfo();
		aes.GenerateKey();
		pInfo.aes_key = aes.Key;
		pInfo.IV = aes.IV;
		// The false flag selects PKCS#1 v1.5 padding rather than OAEP.
		pInfo.aes_sec_key = csp.Encrypt(pInfo.aes_key, false);
		return pInfo;
	}

	public static byte[] Decrypt(ProtectionInfo pInfo, byte[] EncryptedValue)
	{
		ICryptoTransform decryptor = aes.CreateDecryptor(pInfo.aes_key, pInfo.IV);

		MemoryStream msDecrypt = new MemoryStream();
		CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write);

		csDecrypt.Write(EncryptedValue, 0, EncryptedValue.Length);
		csDecrypt.FlushFinalBlock();
		msDecrypt.Position = 0;

		byte[] decrypted = new byte[msDecrypt.Length];
		msDecrypt.Read(decrypted, 0, decrypted.Length);
		msDecrypt.Close();
		return decrypted;
	}

	public byte[] Encrypt(byte[] data)
	{
		return csp.Encrypt(data, false);
	}

	/// <summary>
	/// Counts differing positions plus the length difference: [1,2,3] against [1,9] gives 1 + 1 =
	/// 2.
	/// </summary>
	public static int Compare(byte[] b1, byte[] b2)
	{
		int diff = 0;
		diff += Mathf.Abs(b1.Length - b2.Length);
		for (int i = 0; i < Mathf.Min(b1.Length, b2.Length); i++)
		{
			if (b1[i] != b2[i])
			{
				diff++;
			}
		}
		return diff;
	}

	/// <summary>
	/// Maps up to 16 characters to their offset from 'a' plus one, so "abc" becomes 1, 2, 3 and the
	/// remaining bytes stay 0.
	/// </summary>
	public static byte[] ToKey(string str)
	{
		byte[] bytes = new byte[16];
		char[] chars = str.ToCharArray();

		int size = Mathf.Min(chars.Length, 16);
		for (int i = 0; i < size; ++i)
		{
			bytes[i] = (byte)(chars[i] - 'a' + 1);
		}

		if (size < 16)
		{
			bytes[size] = 0;
		}

		return bytes;
	}
}
