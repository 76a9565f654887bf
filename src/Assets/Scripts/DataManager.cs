using UnityEngine;

public static class DataManager
{
    /// <summary>
    /// 기기 언어 이름 (Korean, English, ChineseSimplified, ...)
    /// </summary>
    public static string Lang
    {
        get { return Application.systemLanguage.ToString(); }
    }
}
