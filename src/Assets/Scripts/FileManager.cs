using System.Globalization;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// 저장 데이터. 모든 값은 PlayerPrefs 에 문자열로 저장한다.
/// (같은 키를 int 로도 string 으로도 저장하므로 int 도 숫자 문자열로 저장)
/// </summary>
public static class FileManager
{
    public static void Save(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static void Save(string key, int value)
    {
        Save(key, value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// 없으면 ""
    /// </summary>
    public static string LoadString(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    /// <summary>
    /// 없으면 0
    /// </summary>
    public static int LoadInt(string key)
    {
        int value;
        if (int.TryParse(LoadString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return 0;
    }

    public static void SaveClass<T>(string key, T value)
    {
        Save(key, JsonSerializer.Serialize(value));
    }

    /// <summary>
    /// 없으면 null
    /// </summary>
    public static T LoadClass<T>(string key) where T : class
    {
        string json = LoadString(key);
        if (json.Length < 1)
        {
            return null;
        }
        return JsonSerializer.Deserialize<T>(json);
    }
}
