using System;
using System.Globalization;
using System.Linq;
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
        set { _key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(value)); }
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
            aes.IV = data.Take(16).ToArray();
            byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
            return Encoding.UTF8.GetString(plain);
        }
    }

    public static void SetString(string key, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = _key;
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(value);
            byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            PlayerPrefs.SetString(key, Convert.ToBase64String(aes.IV.Concat(cipher).ToArray()));
        }
    }
}
