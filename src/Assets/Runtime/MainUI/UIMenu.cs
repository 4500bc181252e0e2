/*
 * Drives the title menu screen. It picks platform-specific sprites for the game-service button,
 * shows the login-dependent buttons, and on Open starts the background music and reopens the
 * notice. Its button clicks are forwarded to other screens held by UIManager. A promotional banner
 * appears only inside a fixed UTC time window and for matching language or country settings.
 * Initialize must run before Open, because Open and the click handlers use the children it looks
 * up.
 */
using UnityEngine;
using UnityEngine.UI;
using PelbeLor.Library;
using PelbeLor;
using PelbeLor.Library.Unity;
using System;

public class UIMenu : UIBase
{
    UITitle m_uiTitle;
    /// <summary>
    /// Index 0 supplies the resting, highlighted and disabled look and index 1 the pressed look, so
    /// each array needs at least two sprites.
    /// </summary>
    public Sprite[] ButtonAndroid;
    public Sprite[] ButtonIOS;

    Button m_btStart;
    GameObject m_center;

    public Text SceneTime;
    public Text TextTime;

    private GameObject m_BtLogin;
    private GameObject m_BtLogout;
    private GameObject m_BtFaceBookRank;
    private GameObject m_betweenPanel;
    private Text m_betweenText;

    /// <summary>
    /// Unity calls this when the object wakes, separately from Initialize. Only iPhone builds use
    /// ButtonIOS; every other platform gets ButtonAndroid.
    /// </summary>
    void Awake()
    {


        Button BtGameService = transform.FindChild("Bottom/BtGameService").GetComponent<Button>();
        Sprite[] btns;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer: btns = ButtonIOS; break;
            default: btns = ButtonAndroid; break;
        }
        SpriteState spState = new SpriteState();
        spState.disabledSprite = btns[0];
        spState.highlightedSprite = btns[0];
        spState.pressedSprite = btns[1];
        BtGameService.spriteState = spState;
        // A SpriteState only covers transitions, so the Image is also given sprite 0 as its
        // resting look.
        BtGameService.GetComponent<Image>().sprite = spState.highlightedSprite;

    }

    /// <summary>
    /// Caches the children used by Open and the click handlers, then initializes the title;
    /// UIManager.Load calls this before the menu is opened.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        m_center = transform.FindChild("Center").gameObject;

	    m_uiTitle = transform.FindChild("Top/UITitle").GetComponent<UITitle>();
        m_center = transform.FindChild("Center").gameObject;
        m_btStart = transform.FindChild("Center/BtStart").GetComponent<Button>();
        m_BtLogout = transform.FindChild("Bottom/BtFaceBook/BtLogOut").gameObject;
        m_BtLogin = transform.FindChild("Bottom/BtFaceBook/BtLogin").gameObject;
        m_BtFaceBookRank = transform.FindChild("Bottom/BtFaceBook/BtBoard").gameObject;

        m_betweenPanel = transform.FindChild("Bottom/Between").gameObject;
        m_betweenText = transform.FindChild("Bottom/Between/TextBack/Text").GetComponent<Text>();

        m_uiTitle.Initialize();
    }

    public void OpenCenter()
    {
        m_center.SetActive(true);
    }

    public override void Open()
    {
        base.Open();
        // The banner is recomputed on every Open and shown only when both the time-window check
        // and the language/country check pass.
        m_betweenPanel.SetActive(isBetweenTime() && isBetweenCounty());

        if (TMonoSingleton<PelbeLor.Library.DRABEROFaceBookManager>.Instance.IsLogin)
        {
            ActiveFaceBookBts(true);
        }
        else
        {
            ActiveFaceBookBts(false);
        }

        

        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kBgmMain, true);
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kBgmRiver, true);

        // Closing first means the notice is reopened from scratch even if it was already showing.
        TMonoSingleton<UIManager>.Instance.uiNotice.Close();
        TMonoSingleton<UIManager>.Instance.uiNotice.Open();

        m_betweenText.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.event.between.banner");
        m_betweenText.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.event.between.banner");

        // Reverses the disable done in OnClickStart, so the start button works again each time the
        // menu is shown.
        m_btStart.enabled = true;
        m_uiTitle.Open();
    }

    /// <summary>
    /// Rank and logout show only when logged in and login only when logged out, so exactly one of
    /// the two sets is visible.
    /// </summary>
    public void ActiveFaceBookBts(bool isLogin)
    {
        m_BtFaceBookRank.SetActive(isLogin);
        m_BtLogout.SetActive(isLogin);
        m_BtLogin.SetActive(!isLogin);
    }

    public override void Close()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        m_center.SetActive(false);
        base.Close();
    }

    /// <summary>
    /// Disables the button and turns on UIManager's touch-disable overlay, so repeated taps and
    /// back presses are ignored while the title starts the game. Neither is switched back here.
    /// </summary>
    public void OnClickStart()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        m_btStart.enabled = false;
        UIManager.Instance.UITouchDisable(true);

        m_uiTitle.StartGame();
    }

    /// <summary>
    /// Opens an external store listing through the system URL handler.
    /// </summary>
    public void OnClickMore()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        UnityEngine.Application.OpenURL("https://play.google.com/store/apps/dev?id=1000000000000000001");
    }

    public void OnClickBetween()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        UnityEngine.Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.partnerapp");
    }

    /// <summary>
    /// Returns true when the system language is Korean or Traditional Chinese, or when the network
    /// or SIM country code, lowercased, is us, kr or tw. Example: a network code of "KR" becomes
    /// "kr" and returns true whatever the SIM code is. A null code makes ToLower throw.
    /// </summary>
    private bool isBetweenCounty()
    {
        string networkConutry = TMonoSingleton<DraberoNativeManager>.Instance.NetworkCountryCode;
        string simConuntry = TMonoSingleton<DraberoNativeManager>.Instance.SimCountryCode;

        Debug.Log("isBetweenCounty :" + networkConutry.ToLower() + simConuntry.ToLower());
        if (Application.systemLanguage == SystemLanguage.Korean
        || Application.systemLanguage == SystemLanguage.ChineseTraditional
        || String.Equals(networkConutry.ToLower(), "us")
        || String.Equals(networkConutry.ToLower(), "kr")
        || String.Equals(networkConutry.ToLower(), "tw")
        || String.Equals(simConuntry.ToLower(), "us")
        || String.Equals(simConuntry.ToLower(), "kr")
        || String.Equals(simConuntry.ToLower(), "tw"))
        {
            return true;
        }
        return false;
    }

    private bool isBetweenTime()
    {
        // Both bounds are inclusive and compared by Ticks against UtcNow, so these fixed values
        // are treated as UTC times.
        DateTime start = new DateTime (2015, 9, 23, 1 , 0, 0, 0);
        DateTime end = new DateTime(2015, 10, 7, 1, 0, 0, 0);

       
        if (DateTime.UtcNow.Ticks >= start.Ticks &&
            DateTime.UtcNow.Ticks <= end.Ticks)
        {
            return true;
        }
        return false;
    }
    public void OnClickStore()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);

        // The store screen opens on top of the menu, which stays open underneath.
        TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
    }

    public void OnClickGameService()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        TMonoSingleton<UIManager>.Instance.UIGameService.Open();
    }

    public void OnClickOption()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        TMonoSingleton<UIManager>.Instance.UiOption.Open();
    }

    public void OnClickFaceBookLogin()
    {
        // The buttons switch to the logged-in set only through the callback passed to Login;
        // nothing changes here if that callback is never invoked.
        TMonoSingleton<DRABEROFaceBookManager>.Instance.Login(() => { ActiveFaceBookBts(true);});
    }

    public void OnClickFaceBookLogOut()
    {
        // The buttons switch to the logged-out set right after LogOut is called, without waiting
        // for any result.
        TMonoSingleton<DRABEROFaceBookManager>.Instance.LogOut();
        ActiveFaceBookBts(false);
    }

    public void OnClickFaceBookRank()
    {
        TMonoSingleton<UIManager>.Instance.UIFaceBookFriend.Open(true);
    }

}
