using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small shared helpers: random numbers, easing curves, formatting, base64 and the rank-request
/// cipher.
/// </summary>
public static class rmUtil
{
	static System.Random s_rand = new System.Random();

	// 0..1
	public static float Rand()
	{
		return (float)s_rand.NextDouble();
	}

	public static float RandRange(float min, float max)
	{
		return min + (max - min) * Rand();
	}

	// 0..n-1
	public static int RandInt(int n)
	{
		return s_rand.Next(n);
	}

	// The easing curves clamp t to 0..1, so a late step lands exactly on "to".
	public static float QuadraticEaseIn(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return from + (to - from) * t * t;
	}

	public static float QuarticEaseIn(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return from + (to - from) * t * t * t * t;
	}

	public static float QuarticEaseOut(float from, float to, float t)
	{
		t = 1.0f - Mathf.Clamp01(t);
		return from + (to - from) * (1.0f - t * t * t * t);
	}

	public static float CubicEaseOut(float from, float to, float t)
	{
		t = 1.0f - Mathf.Clamp01(t);
		return from + (to - from) * (1.0f - t * t * t);
	}

	// part as a percentage of total: 50 of 200 gives 25; 0 of nothing gives 0.
	public static float GetPercent(int total, int part)
	{
		return total == 0 ? 0.0f : part * 100.0f / total;
	}

	// "m:ss", so 125 seconds gives "2:05".
	public static string GetTimeString(int seconds)
	{
		return (seconds / 60) + ":" + (seconds % 60).ToString("00");
	}

	// Wall-clock milliseconds; safe to call from the socket threads.
	public static long GetTimeMillis()
	{
		return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
	}

	public static string Mime64Encode(byte[] data)
	{
		return Convert.ToBase64String(data);
	}

	public static byte[] Mime64Decode(string mime)
	{
		// null on text that isn't base64: the save-data loader tests for it.
		try { return Convert.FromBase64String(mime); }
		catch (FormatException) { return null; }
	}

	public static byte[] StringToUTF8(string str)
	{
		return Encoding.UTF8.GetBytes(str);
	}

	public static string GetByteBufferAsHexString(byte[] buff)
	{
		return Convert.ToHexString(buff);
	}

	public static Color32 ColorToColor32(Color c)
	{
		return c;
	}

	/// <summary>
	/// AES-CBC with PKCS7 padding, keyed by the SHA256 of the key string. Returns base64 of the
	/// random 16-byte IV followed by the cipher text.
	/// </summary>
	public static string EnCrypt(string text, string key)
	{
		byte[] iv = RandomNumberGenerator.GetBytes(16);
		using (Aes aes = Aes.Create())
		{
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
			byte[] enc = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv, PaddingMode.PKCS7);
			byte[] all = new byte[iv.Length + enc.Length];
			iv.CopyTo(all, 0);
			enc.CopyTo(all, iv.Length);
			return Convert.ToBase64String(all);
		}
	}
}
