/*
 * Runs a popup with leaderboard and achievement buttons. Initialize wraps the object in a UIPopUp
 * that calls Close, then shows either the Android or the iOS pair of buttons. Open and Close
 * notify UIManager through PopUpOpen and PopUpClose before calling the base. Each click plays the
 * button sound and hands off to the game-service manager.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using PelbeLor.Library;

public class UIGameService : UIBase
{
    private GameObject m_btAndroidLeaderBoard;
    private GameObject m_btIosLeaderBoard;
    private GameObject m_btAndroidAchievement;
    private GameObject m_btIosAchievenment;

    override public void Initialize()
    {
        // The UIPopUp is given this object, 4 and Close as its callback.
        m_popUp = new UIPopUp(gameObject, 4, this.Close);
        m_btAndroidLeaderBoard = transform.FindChild("BackPanel/BtAndroidLeader").gameObject;
        m_btIosLeaderBoard = transform.FindChild("BackPanel/BtIosLeader").gameObject;
        m_btAndroidAchievement = transform.FindChild("BackPanel/BtAndroidAchieve").gameObject;
        m_btIosAchievenment = transform.FindChild("BackPanel/BtIosAchieve").gameObject;

        setSwitchPlatformButtons();
    }

    override public void Open()
    {
        TMonoSingleton<UIManager>.Instance.PopUpOpen();
        base.Open();
    }

    override public void Close()
    {
        TMonoSingleton<UIManager>.Instance.PopUpClose();
        base.Close();
    }

    public void OnClickLeaderBoard()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);
        TMonoSingleton<DRABEROGameServiceManager>.Instance.ShowLeaderBoardUI();
    }
    public void OnClickAchievement()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);
        TMonoSingleton<DRABEROGameServiceManager>.Instance.ShowAchievenmentUI();
    }

    private void setSwitchPlatformButtons()
    {
        // Only the iPhone player gets the iOS buttons. Every other platform, the editor included,
        // gets the Android pair.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_btAndroidLeaderBoard.SetActive(false);
            m_btAndroidAchievement.SetActive(false);

            m_btIosLeaderBoard.SetActive(true);
            m_btIosAchievenment.SetActive(true);
        }
        else
        {
            m_btAndroidLeaderBoard.SetActive(true);
            m_btAndroidAchievement.SetActive(true);

            m_btIosLeaderBoard.SetActive(false);
            m_btIosAchievenment.SetActive(false);
        }
    }
}
