/*
 * Keeps every loaded language table and switches the active one. Init loads the Chinese and
 * English tables through GameDateLoad, then restores the saved choice from PlayerPrefs, defaulting
 * to the stored int 1. ChangeLanguageType installs the chosen table as GameDateLoad._dicAllWords
 * and saves the choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class QLanguageSingleton : Singleton<QLanguageSingleton>
{
    private Dictionary<eLanguageType, Dictionary<string, Dictionary<int, Dictionary<string, string>>>> _dicAllLanguage;
    private eLanguageType _curType = eLanguageType.None;
    private string _keyLanguageType = "_keyLanguageType";
    private QLanguageSingleton()
    {
        _dicAllLanguage = new Dictionary<eLanguageType, Dictionary<string, Dictionary<int, Dictionary<string, string>>>>();

    }
    public void Init()
    {
        // Calling Init a second time would make these Adds throw on duplicate keys.
        _dicAllLanguage.Add(eLanguageType.Chinese, MonoSingleton<GameDateLoad>.Instance.LoadLanguage(eLanguageType.Chinese));
        _dicAllLanguage.Add(eLanguageType.English, MonoSingleton<GameDateLoad>.Instance.LoadLanguage(eLanguageType.English));
        int tValue = PlayerPrefs.GetInt(_keyLanguageType, 1);
        ChangeLanguageType((eLanguageType)tValue);
    }
    public void ChangeLanguageType(eLanguageType _Type)
    {
        _curType = _Type;
        // Only Chinese and English are loaded, so any other value, including None, throws
        // KeyNotFoundException here before anything is saved.
        MonoSingleton<GameDateLoad>.Instance._dicAllWords = _dicAllLanguage[_Type];
        PlayerPrefs.SetInt(_keyLanguageType, (int)_curType);
        PlayerPrefs.Save();
    }
}
/// <summary>
/// 储存key
/// </summary>
public static class QLanguageKey
{
    public static string Hello = "hello";//你好
}
