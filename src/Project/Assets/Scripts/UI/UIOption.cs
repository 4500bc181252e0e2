/*
 * Options popup for sound, music, language, tutorial reset and purchase restore. Initialize builds
 * the bottom popup model with Close as its callback, caches the four toggle buttons, writes the
 * app version and syncs the toggles with OptionManager. Open and Close notify UIManager before the
 * base behavior runs. Each button handler forwards to the matching manager, and the handlers that
 * lead to other UI close this popup first.
 */
using PelbeLor;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIOption : UIBase
{
    GameObject m_btSoundOn;
    GameObject m_btSoundOff;
    GameObject m_btMusicOn;
    GameObject m_btMusicOff;

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Initialize()
    {
        this.m_popUp = new UIPopUp(this.gameObject, (int)PopUpModelType.Bottom, Close);
        
        this.m_btSoundOn = transform.FindChild("BackPanel/BtSoundOn").gameObject;
        this.m_btSoundOff = transform.FindChild("BackPanel/BtSoundOff").gameObject;
        this.m_btMusicOn = transform.FindChild("BackPanel/BtMusicOn").gameObject;
        this.m_btMusicOff = transform.FindChild("BackPanel/BtMusicOff").gameObject;
        // Application.version is the version string set in the player settings.
        transform.FindChild("BackPanel/TextVersion").GetComponent<Text>().text = "Ver " + Application.version;
        
        this.initButtonUserValues();
    }

    /// <summary>
    /// 팝업 오픈
    /// </summary>
    public override void Open()
    {   
        TMonoSingleton<UIManager>.Instance.PopUpOpen();
        base.Open();
    }

    /// <summary>
    /// 팝업 클로즈
    /// </summary>
    public override void Close()
    {
        TMonoSingleton<UIManager>.Instance.PopUpClose();
        base.Close();
    }

    /// <summary>
    /// 구매복원
    /// </summary>
    public void OnClickRestorePuchase()
    {
        this.Close();

        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);

        TMonoSingleton<DRABEROPurchaseManager>.Instance.RestoreCompletedTransactions();
    }

    /// <summary>
    /// 튜토리얼 리셋
    /// </summary>
    public void OnClickResetTutorial()
    {
        // Empties the cleared-phase collection and saves it, so no tutorial phase stays recorded
        // as cleared.
        TMonoSingleton<UserManager>.Instance.ClearedTutorialPhase.Clear();
        TMonoSingleton<UserManager>.Instance.SaveClearedTutorialPhase();

        this.Close();

        // The same key picks both the localized message text and its font.
        TMonoSingleton<UIManager>.Instance.UiPopUpMessage.Open(TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.message.tutorial.reset"), TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.message.tutorial.reset"), MessagePopUpType.Invaild, null, null);
    }

    /// <summary>
    /// 소리 Off/On 메세지
    /// </summary>
    /// <param name="isOn">소리가 On이라면 true, Off라면 false</param>
    public void OnClickSound(bool isOn)
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);

        TMonoSingleton<SoundManager>.Instance.SetFxActive(isOn);

        // The buttons read OptionManager.FxEnable back after SetFxActive instead of using isOn, so
        // they show the stored setting. Exactly one button of the pair stays active.
        this.m_btSoundOn.SetActive(TMonoSingleton<OptionManager>.Instance.FxEnable);
        this.m_btSoundOff.SetActive(!TMonoSingleton<OptionManager>.Instance.FxEnable);
    }

    /// <summary>
    /// 음악 Off/On 메세지
    /// </summary>
    /// <param name="isOn">음악이 On이라면 true, Off라면 false</param>
    public void OnClickMusic(bool isOn)
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);

        TMonoSingleton<SoundManager>.Instance.SetBgmActive(isOn);

        // Same read-back as the sound pair, using BGMEnable.
        this.m_btMusicOn.SetActive(TMonoSingleton<OptionManager>.Instance.BGMEnable);
        this.m_btMusicOff.SetActive(!TMonoSingleton<OptionManager>.Instance.BGMEnable);
    }

    /// <summary>
    /// 언어 선택 팝업 on
    /// </summary>
    public void OnClickLanguage()
    {
        this.Close();

        TMonoSingleton<UIManager>.Instance.UILanguage.Open();
    }
    
    /// <summary>
    /// 버튼의 유저값 초기화
    /// </summary>
    private void initButtonUserValues()
    {
        // Each on/off pair gets opposite states, so one button of each pair matches the saved
        // setting when the popup is built.
        this.m_btSoundOn.SetActive(TMonoSingleton<OptionManager>.Instance.FxEnable);
        this.m_btSoundOff.SetActive(!TMonoSingleton<OptionManager>.Instance.FxEnable);

        this.m_btMusicOn.SetActive(TMonoSingleton<OptionManager>.Instance.BGMEnable);
        this.m_btMusicOff.SetActive(!TMonoSingleton<OptionManager>.Instance.BGMEnable);
    }
}
