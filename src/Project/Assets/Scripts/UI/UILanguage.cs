/*
 * Language picker popup. Opening and closing also notify UIManager of the popup. A language button
 * plays the click sound, switches the string table to the given code and closes the popup.
 */
using PelbeLor.Library.Unity;

/// <summary>
/// 언어 선택. 문자열 표를 바꾼다
/// </summary>
public class UILanguage : UIBase
{
    public override void Initialize()
    {
        m_popUp = new UIPopUp(gameObject, 1, Close);
        base.Initialize();
    }

    public override void Open()
    {
        TMonoSingleton<UIManager>.Instance.PopUpOpen();
        base.Open();
    }

    public override void Close()
    {
        TMonoSingleton<UIManager>.Instance.PopUpClose();
        base.Close();
    }

    /// <summary>
    /// 언어 버튼 ("en", "ko")
    /// </summary>
    public void OnClickLanguage(string languageCode)
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        TMonoSingleton<DataManager>.Instance.stringBagStorage.SetLanguage(languageCode);
        Close();
    }
}
