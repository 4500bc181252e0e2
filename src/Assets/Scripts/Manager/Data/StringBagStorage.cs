using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 문자열 테이블 파일(StringBag.json)의 모양.
/// fonts: 언어 코드 -> 폰트 이름, strings: 키 -> (언어 코드 -> 텍스트)
/// </summary>
public class StringBag
{
    public Dictionary<string, string> fonts;
    public Dictionary<string, Dictionary<string, string>> strings;
}

/// <summary>
/// 언어별 문자열과 폰트. 현재 언어는 PlayerPrefs 에 저장한다.
/// </summary>
public class StringBagStorage
{
    const string m_kEnglish = "en";
    const string m_kKorean = "ko";

    const string m_kLanguageKey = "Language";
    const string m_kFontPath = "Fonts/";

    Dictionary<string, string> m_fontNames;
    Dictionary<string, Dictionary<string, string>> m_strings;

    string m_language;

    public StringBagStorage(StringBag bag)
    {
        m_fontNames = bag.fonts;
        m_strings = bag.strings;

        // 저장된 언어가 없으면 기기 언어를 따른다.
        if (PlayerPrefs.HasKey(m_kLanguageKey))
        {
            m_language = toCode(PlayerPrefs.GetString(m_kLanguageKey));
        }
        else
        {
            m_language = (Application.systemLanguage == SystemLanguage.Korean) ? m_kKorean : m_kEnglish;
        }
    }

    /// <summary>
    /// 언어 변경 (언어 선택 화면). "ko" 외에는 영어.
    /// </summary>
    public void SetLanguage(string code)
    {
        m_language = toCode(code);
        PlayerPrefs.SetString(m_kLanguageKey, m_language);
    }

    /// <summary>
    /// 현재 언어의 텍스트
    /// </summary>
    public string GetString(string key)
    {
        return m_strings[key][m_language];
    }

    /// <summary>
    /// 현재 언어의 폰트
    /// </summary>
    public Font GetFont(string key)
    {
        return Resources.Load<Font>(m_kFontPath + m_fontNames[m_language]);
    }

    static string toCode(string code)
    {
        return (code == m_kKorean) ? m_kKorean : m_kEnglish;
    }
}
