/*
 * Provides an uppercase hex MD5 digest and a reversible XOR-with-key transform whose bytes are
 * carried as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CryptographyHelper
{
    public static string ComputeMd5Hash(string s)
    {
		var md5 = MD5.Create();
		// Encoding.Default depends on the platform, so the same non-ASCII string can hash
		// differently on different machines.
		var hash = md5.ComputeHash(Encoding.Default.GetBytes(s));
		var sb = new StringBuilder();
		foreach (byte b in hash) sb.Append(b.ToString("X2"));
		return sb.ToString();
    }

	public static string XorEncrypt(string text, string key)
	{
		byte[] data = Encoding.UTF8.GetBytes(text);
		byte[] data2 = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
			// Each key char is XORed into a UTF-8 byte, cycling through the key, and only the low
			// 8 bits are kept. The key must be non-empty whenever the text is non-empty.
			data2[i] = (byte)(((int)data[i]) ^ ((int)key[i % key.Length]));
        }
        string base64 = Convert.ToBase64String(data2);
        return base64;
	}

	public static string XorDecrypt(string text, string key)
	{
		// Applies the same XOR to the Base64-decoded bytes, which undoes XorEncrypt when the same
		// key is used.
		byte[] textInBinary = Convert.FromBase64String(text);
		byte[] textInBinary2 = new byte[textInBinary.Length];
		for (int i = 0; i < textInBinary.Length; i++)
		{
			textInBinary2[i] = (byte)(((int)textInBinary[i]) ^ ((int)key[i % key.Length]));
		}
		string s = Encoding.UTF8.GetString(textInBinary2);
		return s;
	}
}
