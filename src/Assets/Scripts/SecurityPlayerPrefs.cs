/*
 * Saves strings and ints through PlayerPrefs under an HMAC-SHA256 of each key, with every value
 * sealed by AES-GCM. The stored text is Base64 of a 12-byte random nonce, then the 16-byte tag,
 * then the ciphertext. The hashed key is also the associated data, so a value copied under another
 * key fails to decrypt and reads as the default.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// PlayerPrefs with the key hashed and the value encrypted, so that what is saved can't be read or edited by hand.
public static class SecurityPlayerPrefs
{
	/// <summary>
	/// SHA-256 gives 32 bytes, so the same bytes key the HMAC and run AesGcm as AES-256.
	/// </summary>
	private static readonly byte[] SECRET = SHA256.HashData(Encoding.UTF8.GetBytes("com.examplegames.wildfruits"));
	private const int NONCE_SIZE = 12;
	private const int TAG_SIZE = 16;

	private static string hashKey(string key)
	{
		return Convert.ToHexString(HMACSHA256.HashData(SECRET, Encoding.UTF8.GetBytes(key)));
	}

	public static void SetString(string key, string value)
	{
		string hashedKey = hashKey(key);
		byte[] plain = Encoding.UTF8.GetBytes(value);
		byte[] data = new byte[NONCE_SIZE + TAG_SIZE + plain.Length];
		// A fresh nonce on each write makes the same value save as different text every time.
		RandomNumberGenerator.Fill(data.AsSpan(0, NONCE_SIZE));
		using (AesGcm aes = new AesGcm(SECRET, TAG_SIZE))
		{
			aes.Encrypt(data.AsSpan(0, NONCE_SIZE), plain, data.AsSpan(NONCE_SIZE + TAG_SIZE), data.AsSpan(NONCE_SIZE, TAG_SIZE), Encoding.UTF8.GetBytes(hashedKey));
		}
		PlayerPrefs.SetString(hashedKey, Convert.ToBase64String(data));
	}

	// A value that is missing, or that doesn't decrypt, reads as the default.
	public static string GetString(string key, string defaultValue)
	{
		string hashedKey = hashKey(key);
		if (!PlayerPrefs.HasKey(hashedKey))
			return defaultValue;

		try
		{
			byte[] data = Convert.FromBase64String(PlayerPrefs.GetString(hashedKey));
			// Stored data under 28 bytes gives a negative length here, which throws and so reads
			// as the default.
			byte[] plain = new byte[data.Length - NONCE_SIZE - TAG_SIZE];
			using (AesGcm aes = new AesGcm(SECRET, TAG_SIZE))
			{
				aes.Decrypt(data.AsSpan(0, NONCE_SIZE), data.AsSpan(NONCE_SIZE + TAG_SIZE), data.AsSpan(NONCE_SIZE, TAG_SIZE), plain, Encoding.UTF8.GetBytes(hashedKey));
			}
			return Encoding.UTF8.GetString(plain);
		}
		catch (Exception)
		{
			return defaultValue;
		}
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		return int.TryParse(GetString(key, defaultValue.ToString()), out value) ? value : defaultValue;
	}
}
