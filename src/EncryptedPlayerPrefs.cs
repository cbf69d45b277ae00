using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with every value encrypted (AES-CBC, key derived from the private key, fresh IV
/// per write, stored as base64 of IV and cipher text)
/// </summary>
public static class EncryptedPlayerPrefs
{
    #region переменные

    private static byte[] _key;

    /// <summary>
    /// Закрытый ключ шифрования; must be set before any read or write
    /// </summary>
    public static string SetPrivatKey
    {
        set { _key = SHA256.HashData(Encoding.UTF8.GetBytes(value)); }
    }

    /// <summary>
    /// Ключи с сохранениями (set by GameController)
    /// </summary>
    public static string[] keys;
    #endregion

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return HasKey(key) ? int.Parse(GetString(key), CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static float GetFloat(string key)
    {
        return HasKey(key) ? float.Parse(GetString(key), CultureInfo.InvariantCulture) : 0f;
    }

    public static void SetFloat(string key, float value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static string GetString(string key)
    {
        if (!HasKey(key))
        {
            return string.Empty;
        }

        byte[] data = Convert.FromBase64String(PlayerPrefs.GetString(key));
        using (Aes aes = Aes.Create())
        {
            aes.Key = _key;
            byte[] plain = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
            return Encoding.UTF8.GetString(plain);
        }
    }

    public static void SetString(string key, string value)
    {
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        using (Aes aes = Aes.Create())
        {
            aes.Key = _key;
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv);
            byte[] data = new byte[16 + cipher.Length];
            iv.CopyTo(data, 0);
            cipher.CopyTo(data, 16);
            PlayerPrefs.SetString(key, Convert.ToBase64String(data));
        }
    }
}
