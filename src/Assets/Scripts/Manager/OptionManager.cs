/*
 * Keeps the music and effect switches in PlayerPrefs, read and written on every access with
 * nothing cached. A missing key reads as 1, so both switches start on.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

/// <summary>
/// 배경음, 효과음 설정 (저장됨)
/// </summary>
public class OptionManager : TMonoSingleton<OptionManager>
{
    const string m_kBgmKey = "OptionBgmEnable";
    const string m_kFxKey = "OptionFxEnable";

    public override void Initialize()
    {
    }

    public bool BGMEnable
    {
        get { return PlayerPrefs.GetInt(m_kBgmKey, 1) == 1; }
        set { PlayerPrefs.SetInt(m_kBgmKey, value ? 1 : 0); }
    }

    public bool FxEnable
    {
        get { return PlayerPrefs.GetInt(m_kFxKey, 1) == 1; }
        set { PlayerPrefs.SetInt(m_kFxKey, value ? 1 : 0); }
    }
}
