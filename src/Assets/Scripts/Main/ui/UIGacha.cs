/*
 * Runs the button layer of a gacha screen whose animations are handled by GachaManager's
 * AniController. Open hides the back and re-gacha buttons; callers show them with ActiveButtons
 * and enable the full-screen touch button with TouchButtonEnable. A tap, or GetItemCountTime's
 * 1.5-second timer, advances the animation once through OnClickScreen. Re-gacha charges the
 * blindGiftCoin price from game data entry 1, and endGachaCoinAni resets the screen after the coin
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using PelbeLor.Library.Unity;


public class UIGacha : UIBase {

    Button m_btScreen;
    GameObject m_btBack;
    GameObject m_btReGacha;
	
    Text m_textGachaGold;

    public override void Initialize()
    {
        m_popUp = new UIPopUp(gameObject, 1, OnClickBack);

        m_btScreen = transform.FindChild("BtScreenTouch").GetComponent<Button>();
        m_btScreen.gameObject.SetActive(false);

        m_btBack = transform.FindChild("BtBack").gameObject;
        m_btReGacha = transform.FindChild("BtReGacha").gameObject;
        m_textGachaGold = m_btReGacha.transform.FindChild("TextGold").GetComponent<Text>();
        // The price label is read once here; OnClickReGacha reads the same entry when charging.
        m_textGachaGold.text = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).blindGiftCoin.ToString();
    }

    public override void Open()
    {
        base.Open();

        TMonoSingleton<UIManager>.Instance.uiNotice.SetBestScoreActive(false);
        ActiveButtons(false);
    }

    public void InsertGachaAni()
    {
        m_btScreen.gameObject.SetActive(false);
        TMonoSingleton<GachaManager>.Instance.AniController.PlayInsertAni();
    }

    public override void Close()
    {
        base.Close();
        // Closing also shuts the bingo board and returns to the ready screen.
        TMonoSingleton<GachaManager>.Instance.AniController.CloseGacha();
        TMonoSingleton<UIManager>.Instance.UiBingo.Close();
        TMonoSingleton<UIManager>.Instance.UiReady.Open();
    }

    public void OpenGetItemBingoBoard()
    {
        TMonoSingleton<GachaManager>.Instance.AniController.SetGachaState(GachaState.kBingo);
        TMonoSingleton<UIManager>.Instance.UiBingo.transform.localPosition = new Vector3(0, 0, 0);
        TMonoSingleton<UIManager>.Instance.UiBingo.Open();
        TMonoSingleton<UIManager>.Instance.UiBingo.PlayGetItemBingoAni();
    }

    public void TouchButtonEnable()
    {
        m_btScreen.gameObject.SetActive(true);
    }

    public void GetItemCountTime()
    {
        // The timer calls OnClickScreen, which acts only while the touch button is active, so a
        // tap before 1.5 s stops the event animation from playing twice.
        StartCoroutine(STSUtility.SleepEndEvent(OnClickScreen, 1.5f));
    }

    public void OnClickScreen()
    {
        if (m_btScreen.gameObject.activeSelf)
        {
            m_btScreen.gameObject.SetActive(false);

            TMonoSingleton<GachaManager>.Instance.AniController.playEventAni();
        }
    }

    public void ActiveButtons(bool isActive)
    {
        m_btBack.SetActive(isActive);
        m_btReGacha.SetActive(isActive);
    }

    public void OnClickBack()
    {
        // Back, including the popup exit, is ignored while the back button is hidden.
        if (m_btBack.activeSelf)
        {
            TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);
            Close();
            TMonoSingleton<UIManager>.Instance.UiBingo.Close();
        }
    }

    public void OnClickReGacha()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);
        // The coin is charged by passing the negative price. The coin animation and the gacha
        // start only if ChangeCoin reports success; otherwise the purchase screen opens.
        if (TMonoSingleton<UserManager>.Instance.ChangeCoin(-TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).blindGiftCoin))
        {
            TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(endGachaCoinAni, 0.6f, true);
            TMonoSingleton<GachaManager>.Instance.getGacha(0);
        }
        else
        {
            TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
        }
    }

    public void endGachaCoinAni()
    {
        // Once the coin animation ends, this hides the buttons, closes the bingo board, re-enables
        // the touch button, clears the gacha state and plays the re-gacha animation.
        ActiveButtons(false);
        TMonoSingleton<UIManager>.Instance.UiBingo.Close();
        TouchButtonEnable();
        TMonoSingleton<UIManager>.Instance.uiNotice.SetBestScoreActive(false);
        TMonoSingleton<GachaManager>.Instance.AniController.SetGachaState(GachaState.kInvalid);
        TMonoSingleton<GachaManager>.Instance.AniController.PlayReGachaAni();
    }

    public void PlayRewardItem(int rewardId)
    {
        TMonoSingleton<GachaManager>.Instance.AniController.PlayGetRewardItem(rewardId);
    }


}
