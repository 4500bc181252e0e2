/*
 * Looks up the main-screen and pop-up UI components by child name under the "Main UI" and "PopUp
 * UI" scene objects, initializes each one, and exposes them through read-only properties that
 * other code reaches through the singleton. Load must run before anything else here, because every
 * field stays null until it does. It also routes the device back button: listed pop-ups get the
 * first chance, in descending depth order, and otherwise the pause or exit pop-up opens depending
 * on which screen is active. Two shared overlay objects block touches, one behind pop-ups and one
 * while input is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelbeLor;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class UIManager : TMonoSingleton<UIManager> , IPreloadable
{
    private UIMenu m_uiMenu;
    private UIGame m_uiGame;
    private UIResult m_uiResult;
    private UIStanby m_uiStandy;
    private UINotice m_uiNotice;
    private UIEffect m_uiEffect;

    private UIPopUpPause m_uiPopUpPause = null;
    private UIPopUpExit m_uiPopUpExit = null;
    private UIPopUpContinue m_uiPopUpContinue = null;
    private UIReady m_uiReady = null;
    private UIItemPanel m_uiItemPanel = null;
    private UIGacha m_uiGacha = null;
    private UIBingo m_uiBingo = null;
    private UIPurchase m_uiPurchase = null;
    private UIGameService m_uiGameService = null;
    private UIOption m_uiOption = null;

    private UILoading m_uiLoading;

    private UIPopUpMessage m_uiPopUpMessage = null;
    private UISorryMessage m_uiSorrsyMessage = null;
    private UIBoost m_uiBoost = null;
    private UIOutfit m_uiOutfit = null;
    private UIMission m_uiMission = null;
    private UIPopupMission m_uiPopUpMission = null;
    private UIPopUpMissionResult m_uiPopUpMissionResult = null;
    private UILanguage m_uiLanguage = null;
    private UIFriendBear m_uiFriendBear = null;
    private UIFaceBookFriend m_uiFaceBookFriend = null;

    /// <summary>
    /// Pop-ups asked in turn on a back press; Load fills this list and sorts it by descending
    /// depth, so the topmost pop-up gets the first chance. Screens not added here (notice, standby,
    /// effect, loading, bingo, mission pop-up, mission result) never receive the back press from
    /// this class.
    /// </summary>
    private List<IUIPopUp> m_uiPopUpList;


    /// <summary>
    /// Dim backdrop behind pop-ups, toggled by PopUpOpen and PopUpClose as a single flag with no
    /// count of open pop-ups, so one PopUpClose hides it even while another pop-up is still
    /// showing.
    /// </summary>
    private GameObject m_touchDisableBlackBack = null;
    /// <summary>
    /// Overlay toggled by UITouchDisable; while it is active, OnBackPressed returns without doing
    /// anything.
    /// </summary>
    private GameObject m_touchDisableAlphaBack = null;

    public UIMenu uiMenu { get { return m_uiMenu; } }
    public UIGame uiGame { get { return m_uiGame; } }
    public UIResult uiResult { get { return m_uiResult; } }
    public UIStanby uiStandy { get { return m_uiStandy; } }
    public UINotice uiNotice { get { return m_uiNotice; } }
    public UIEffect uiEffect { get { return m_uiEffect;} }

    public UIPopUpPause uiPopUpPause { get { return m_uiPopUpPause; } }
    public UIPopUpExit uiPopUpExit { get { return m_uiPopUpExit; } }
    public UIPopUpContinue uiPopUpContinue { get { return m_uiPopUpContinue; } }
    public UIReady UiReady { get { return m_uiReady; } }
    public UIItemPanel UiItemPanel { get { return m_uiItemPanel; } }
    public UIGacha UiGacha { get { return m_uiGacha; } }
    public UIBingo UiBingo { get { return m_uiBingo; } }
    public UIPurchase UiPurchase { get { return m_uiPurchase; } }
    public UIGameService UIGameService { get { return m_uiGameService; } }
    public UIOption UiOption { get { return m_uiOption; } }

    public UILoading UILoading { get { return m_uiLoading; } }

    public UIPopUpMessage UiPopUpMessage { get { return m_uiPopUpMessage; } }
    public UISorryMessage UiSorryMessage { get { return m_uiSorrsyMessage; } }


    public UIBoost UiBoost { get { return m_uiBoost; } }

    public UIOutfit UIOutfit { get { return m_uiOutfit; } }

    public UIMission UIMission { get { return m_uiMission; } }

    public UIPopupMission UIPopUpMission { get { return m_uiPopUpMission; } }

    public UIPopUpMissionResult UIPopUpMissionResult { get { return m_uiPopUpMissionResult; } }

    public UILanguage UILanguage { get { return m_uiLanguage; } }

    public UIFriendBear UIFriendBear { get { return m_uiFriendBear; } }

    public UIFaceBookFriend UIFaceBookFriend { get { return m_uiFaceBookFriend; } }

	/// <summary>
	/// Left empty; all setup happens in Load, and every property returns null until Load has run.
	/// </summary>
	public override void Initialize ()
	{
	}


    /// <summary>
    /// Fills every field, initializes each screen, builds the back-press list, registers the back
    /// and pause callbacks, then invokes callback synchronously. If a root or child name is
    /// missing, the lookup returns null and the chained call throws, so callback is never reached.
    /// </summary>
    public void Load(Action callback)
    {
        // GameObject.Find only returns active objects, so "Main UI" and "PopUp UI" must be active
        // in the scene when Load runs.
        Transform UIpanel = GameObject.Find("Main UI").transform;

        m_uiMenu = UIpanel.FindChild("UIMenu").GetComponent<UIMenu>();
        m_uiGame = UIpanel.FindChild("UIGame").GetComponent<UIGame>();
        m_uiResult = UIpanel.FindChild("UIResult").GetComponent<UIResult>();
        m_uiStandy = UIpanel.FindChild("UIStanby").GetComponent<UIStanby>();
        m_uiEffect = UIpanel.FindChild("UIEffect").GetComponent<UIEffect>();
        m_uiLoading = UIpanel.FindChild("UILoading").GetComponent<UILoading>();

        Transform PopUPpanel = GameObject.Find("PopUp UI").transform;
        
        m_uiGacha = PopUPpanel.FindChild("UIGacha").GetComponent<UIGacha>();

        // The two overlays are kept as plain GameObjects because this class only ever switches
        // them on and off.
        m_touchDisableBlackBack = PopUPpanel.FindChild("ImgPopUpBack").gameObject;
        m_touchDisableAlphaBack = PopUPpanel.FindChild("TouchDisabled").gameObject;

        m_uiPopUpPause = PopUPpanel.FindChild("UIPopUpPause").GetComponent<UIPopUpPause>();
        m_uiPopUpExit = PopUPpanel.FindChild("UIPopUpExit").GetComponent<UIPopUpExit>();
        m_uiPopUpContinue = PopUPpanel.FindChild("UIPopUpContinue").GetComponent<UIPopUpContinue>();
        m_uiNotice = PopUPpanel.FindChild("UINotice").GetComponent<UINotice>();
        m_uiItemPanel = PopUPpanel.FindChild("UIItemPanel").GetComponent<UIItemPanel>();
        m_uiBingo = PopUPpanel.FindChild("UIBingo").GetComponent<UIBingo>();
        m_uiReady = PopUPpanel.FindChild("UIReady").GetComponent<UIReady>();
        m_uiPurchase = PopUPpanel.FindChild("UIPurchase").GetComponent<UIPurchase>();
        m_uiGameService = PopUPpanel.FindChild("UIGameService").GetComponent<UIGameService>();
        m_uiOption = PopUPpanel.FindChild("UIOption").GetComponent<UIOption>();
        m_uiPopUpMessage = PopUPpanel.FindChild("UIPopUpMessage").GetComponent<UIPopUpMessage>();
        m_uiSorrsyMessage = PopUPpanel.FindChild("UISorryMessage").GetComponent<UISorryMessage>();
        m_uiBoost = PopUPpanel.FindChild("UIBoost").GetComponent<UIBoost>();
        m_uiOutfit = PopUPpanel.FindChild("UIOutfit").GetComponent<UIOutfit>();
        m_uiMission = PopUPpanel.FindChild("UIMission").GetComponent<UIMission>();
        m_uiPopUpMission = PopUPpanel.FindChild("UIPopUPMission").GetComponent<UIPopupMission>();
        m_uiPopUpMissionResult = PopUPpanel.FindChild("UIPopUpMissionResult").GetComponent<UIPopUpMissionResult>();
        m_uiLanguage = PopUPpanel.FindChild("UILanguage").GetComponent<UILanguage>();
        m_uiFriendBear = PopUPpanel.FindChild("UIFriendBear").GetComponent<UIFriendBear>();
        m_uiFaceBookFriend = PopUPpanel.FindChild("UIFaceBookFriend").GetComponent<UIFaceBookFriend>();

        // Initialize calls start only after every lookup above has finished, so any screen's
        // Initialize can already reach the other screens through these properties.
        m_uiMenu.Initialize();
        m_uiGame.Initialize();
        m_uiStandy.Initialize();
        m_uiNotice.Initialize();
        m_uiEffect.Initialize();
        m_uiLoading.Initialize();

        m_uiResult.Initialize();
        m_uiReady.Initialize();
        m_uiBoost.Initialize();
        m_uiItemPanel.Initialize();

        m_uiGacha.Initialize();
        m_uiBingo.Initialize();
        m_uiPurchase.Initialize();
        m_uiGameService.Initialize();

        m_uiOption.Initialize();

        m_uiPopUpMessage.Initialize();
        m_uiSorrsyMessage.Initialize();
        m_uiOutfit.Initialize();
        m_uiMission.Initialize();
        m_uiLanguage.Initialize();
        m_uiFriendBear.Initialize();
        m_uiFaceBookFriend.Initialize();

        m_uiPopUpPause.Initialize();
        m_uiPopUpExit.Initialize();
        m_uiPopUpContinue.Initialize();
        m_uiPopUpMission.Initialize();
        m_uiPopUpMissionResult.Initialize();


        // Built after all Initialize calls, so each m_popUp is read only once its owner's
        // Initialize has run.
        m_uiPopUpList = new List<IUIPopUp>();
        m_uiPopUpList.Add(m_uiPopUpContinue.m_popUp);
        m_uiPopUpList.Add(m_uiPopUpPause.m_popUp);
        m_uiPopUpList.Add(m_uiPopUpExit.m_popUp);
        m_uiPopUpList.Add(m_uiGacha.m_popUp);
        m_uiPopUpList.Add(m_uiReady.m_popUp);
        m_uiPopUpList.Add(m_uiBoost.m_popUp);
        m_uiPopUpList.Add(m_uiItemPanel.m_popUp);

        m_uiPopUpList.Add(m_uiResult.m_popUp);
        m_uiPopUpList.Add(m_uiGameService.m_popUp);
        m_uiPopUpList.Add(m_uiOption.m_popUp);
        m_uiPopUpList.Add(m_uiPurchase.m_popUp);
        m_uiPopUpList.Add(m_uiPopUpMessage.m_popUp);
        m_uiPopUpList.Add(m_uiSorrsyMessage.m_popUp);
        m_uiPopUpList.Add(m_uiOutfit.m_popUp);
        m_uiPopUpList.Add(m_uiMission.m_popUp);
        m_uiPopUpList.Add(m_uiLanguage.m_popUp);
        m_uiPopUpList.Add(m_uiFriendBear.m_popUp);
        m_uiPopUpList.Add(m_uiFaceBookFriend.m_popUp);




        // Descending depth: for depths 5 and 3 with x at 3, the comparer returns 5 - 3 = 2, which
        // places the depth-5 pop-up first. Equal depths keep no guaranteed order, because
        // List.Sort is not stable.
        m_uiPopUpList.Sort((IUIPopUp x, IUIPopUp y) => { return y.GetDepth() - x.GetDepth(); });

        // += adds a handler on every call, so each extra Load call adds one more OnPaused
        // subscription.
        SystemManager.Instance.SetOnBackPressCallback(OnBackPressed);
        SystemManager.Instance.OnApplicationPauseCallback += OnPaused;
        // A null callback throws here, after all setup has already completed.
        callback();
    }

    private void OnPaused(bool pauseStatus)
    {
        // Only a true pauseStatus while the game screen is active opens the pause pop-up; a false
        // status does nothing.
        if (pauseStatus && m_uiGame.gameObject.activeSelf)
        {
            m_uiPopUpPause.Open();
        }
    }

	/// <summary>
	/// The first listed pop-up whose OnBackPressed returns true consumes the press. If none does,
	/// the active screen decides: the game screen opens pause, the menu opens exit, and any other
	/// state ignores the press.
	/// </summary>
	public void OnBackPressed ()
	{
	    foreach (IUIPopUp uiPopUp in m_uiPopUpList)
	    {
            // The check sits inside the loop, so while the touch-disable overlay is up the press
            // is swallowed before any pop-up or screen sees it.
            if (m_touchDisableAlphaBack.activeSelf)
                return;

	        if (uiPopUp.OnBackPressed())
	            return;
	    }

		if (TMonoSingleton<UIManager>.Instance.uiGame.gameObject.activeSelf)
        {
            m_uiPopUpPause.Open();
        }
        else if (TMonoSingleton<UIManager>.Instance.uiMenu.gameObject.activeSelf)
        {
            m_uiPopUpExit.Open();
        }
    }

    /// <summary>
    /// Points the canvases that hold UIGame and UIReady at the main camera. Camera.main is looked
    /// up by tag at call time, so call this only after the game camera exists.
    /// </summary>
    public void SetGameMainCamera()
    {
        m_uiGame.transform.parent.GetComponent<Canvas>().worldCamera = Camera.main;
        m_uiReady.transform.parent.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public void UITouchDisable(bool isDisable)
    {
        m_touchDisableAlphaBack.SetActive(isDisable);
    }

    /// <summary>
    /// Plays the appear sound and shows the shared dim backdrop; the caller shows the pop-up
    /// itself.
    /// </summary>
    public void PopUpOpen()
    {
        SoundManager.Instance.PlaySound(SoundType.kFxPopupAppear);

        m_touchDisableBlackBack.SetActive(true);
    }

    public void PopUpClose()
    {
        m_touchDisableBlackBack.SetActive(false);
    }

}
