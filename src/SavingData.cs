/// <summary>
/// Game saves, kept encrypted through EncryptedPlayerPrefs
/// </summary>
public static class SavingData
{
    /// <summary>
    /// Each getter reads the key through EncryptedPlayerPrefs with its own type, so a key must be
    /// read with the getter that matches the setter that wrote it: for example, Coins as an int and
    /// OpenSkins as a comma string.
    /// </summary>
    public static int GetData(string key)
    {
        return EncryptedPlayerPrefs.GetInt(key);
    }

    /// <summary>
    /// The defaultValue is passed on unchanged to EncryptedPlayerPrefs.GetInt.
    /// </summary>
    public static int GetData(string key, int defaultValue)
    {
        return EncryptedPlayerPrefs.GetInt(key, defaultValue);
    }

    public static float GetFloatData(string key)
    {
        return EncryptedPlayerPrefs.GetFloat(key);
    }

    public static string GetStringData(string key)
    {
        return EncryptedPlayerPrefs.GetString(key);
    }

    public static void SetData(string key, int value)
    {
        EncryptedPlayerPrefs.SetInt(key, value);
    }

    public static void SetData(string key, float value)
    {
        EncryptedPlayerPrefs.SetFloat(key, value);
    }

    public static void SetData(string key, string value)
    {
        EncryptedPlayerPrefs.SetString(key, value);
    }
}
