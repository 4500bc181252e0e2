/*
 * Runs the continue popup shown after the character dies. Open pauses the system and the game,
 * hides game input, shows the coin price and enables the ad button only when an ad network is
 * available. The player can pay coins or watch a video. A successful coin change or a successful
 * video leads to playGame, which gives extra time or restores the boss fight according to how the
 * character died, respawns outside boss battles, and calls GameManager.Continue. Close then undoes
 * the pause. It resumes the game only if no continue happened, and the result button ends the game
 * instead.
 */
#pragma warning disable 0219,0414

using System;

using UnityEngine;
using UnityEngine.UI;
using AdColony;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using PelbeLor;

public class UIPopUpContinue : UIBase
{
    const string m_kPurchaseMoneyIDString = "";

    int m_continueCoinPrice;
    Text m_continueCoinPriceText;

    GameData m_GameData;

    Animator m_aniImgBear;

    bool m_isPlayGame;

    Button m_btContiueAds;
    GameObject m_imgFree;
    GameObject m_imgDisbleFree;

    public override void Initialize()
    {
        // Game data row 1 supplies the continue price and, in playGame, the extra time.
        m_popUp = new UIPopUp(gameObject, 1, this.OnClickGoResult);
        m_GameData = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1);
        m_continueCoinPrice = m_GameData.continueCoin;
        m_aniImgBear = transform.FindChild("ImgBear").GetComponent<Animator>();
        m_btContiueAds = transform.FindChild("BtContinueAds").GetComponent<Button>();
        m_imgFree = m_btContiueAds.transform.FindChild("ImgFree").gameObject;
        m_imgDisbleFree = m_btContiueAds.transform.FindChild("ImgDFree").gameObject;
    }

    public void OnClickContinueCoins()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        // The bear animation freezes while a continue is pending; VideoFinish or the next Open
        // sets it back to 1.
        m_aniImgBear.speed = 0.0f;
        // The price is read again from game data row 1, not from m_continueCoinPrice. If
        // ChangeCoin returns false, the purchase popup opens and this popup stays open.
        if (TMonoSingleton<UserManager>.Instance.ChangeCoin(-TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).continueCoin))
        {
            TMonoSingleton<GameManager>.Instance.gameWorld.MissionCountDict[MissionType.ContinueCoin]++;
            // The game continues only when the coin display update calls endContinueCoin back.
            TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(this.endContinueCoin);
        }
        else
        {
            TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
        }

    }

    void endContinueCoin()
    {
        // playGame runs before Close so that m_isPlayGame is already true when Close checks it,
        // and GameManager.Resume is skipped after Continue.
        this.playGame();
        this.Close();
    }

    public void OnClickContinueAds()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        m_aniImgBear.speed = 0.0f;
        VideoPlay();
    }

    public void VideoPlay()
    {
        // The ad network comes from adsTurn. With None, VideoFinish runs at once with success
        // false, so only the bear animation resumes.
        switch (TMonoSingleton<DRABEROAdManager>.Instance.adsTurn)
        {
            case DRABEROAdManager.AdsTurn.AdColony:
                TMonoSingleton<DRABEROAdManager>.Instance.AdColonyPlay(this.VideoFinish);
                break;
            case DRABEROAdManager.AdsTurn.UnityAds:
                TMonoSingleton<DRABEROAdManager>.Instance.UnityAdsPlay(this.VideoFinish);
                break;
            case DRABEROAdManager.AdsTurn.Vungle:
                TMonoSingleton<DRABEROAdManager>.Instance.VunglePlay(this.VideoFinish);
                break;
            case DRABEROAdManager.AdsTurn.None:
                this.VideoFinish();
                break;

        }
    }

    public void VideoFinish(bool success = false)
    {
        // adsTurn is read again here to remove the finish handler for that network; only a
        // successful video continues the game.
        switch (TMonoSingleton<DRABEROAdManager>.Instance.adsTurn)
        {
            case DRABEROAdManager.AdsTurn.AdColony:
                ADCAdManager.RemoveOnVideoFinishedMethod(this.VideoFinish);
                if (success)
                {
                    this.RePlay();
                }
                break;
            case DRABEROAdManager.AdsTurn.UnityAds:
                TMonoSingleton<DRABEROAdManager>.Instance.RemoveFinishFunc();
                if (success)
                {
                    this.RePlay();
                }
                break;
            case DRABEROAdManager.AdsTurn.Vungle:
                TMonoSingleton<DRABEROAdManager>.Instance.RemoveFinishFunc();
                if (success)
                {
                    this.RePlay();
                }
                break;
        }
        m_aniImgBear.speed = 1.0f;
    }

    private void RePlay()
    {
        // A video continue adds to the same ContinueCoin counter as a coin continue.
        TMonoSingleton<GameManager>.Instance.gameWorld.MissionCountDict[MissionType.ContinueCoin]++;
        this.playGame();
        this.Close();
    }

    private void playGame()
    {
        TMonoSingleton<UIManager>.Instance.uiGame.Open();
        // A bomb death adds extraTime to the remaining time and restores the boss only in a boss
        // battle. A time-over or boss death sets the time to extraTime, and a boss death always
        // restores the boss. Other death types leave the time unchanged.
        switch (TMonoSingleton<GameManager>.Instance.gameWorld.character.GetDeadType)
        {
            case DeadType.kBomb:
                TMonoSingleton<GameManager>.Instance.gameWorld.AddTime(TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).extraTime);
                if (TMonoSingleton<GameManager>.Instance.IsBossBattle())
                    playGameBossSetting();
                break;
            case DeadType.kTimeOver:
                TMonoSingleton<GameManager>.Instance.gameWorld.SetGameTime(TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).extraTime);
                break;
            case DeadType.kBoss:
                TMonoSingleton<GameManager>.Instance.gameWorld.SetGameTime(TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).extraTime);
                playGameBossSetting();
                break;
        }

        // Spawning restarts only outside boss battles, when GameManager.CheckRespawn allows it.
        if (!TMonoSingleton<GameManager>.Instance.IsBossBattle() && TMonoSingleton<GameManager>.Instance.CheckRespawn())
        {
            TMonoSingleton<GameManager>.Instance.RestartSpawn();
        }


        // The death type is cleared, spawned objects are removed and input is turned back on
        // before GameManager.Continue.
        TMonoSingleton<GameManager>.Instance.gameWorld.character.InitDeadType();
        TMonoSingleton<GameManager>.Instance.gameWorld.RemoveAllSpawnObject();
        TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
        TMonoSingleton<GameManager>.Instance.Continue();

        TMonoSingleton<UIManager>.Instance.uiStandy.Open();
        m_isPlayGame = true;
    }

    public bool CheckRespawn()
    {
        return true;
    }

    private void playGameBossSetting()
    {
        TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kResult, false);
        // Resets the character with 1 and shows the current boss's face, its HP and its idle
        // animation.
        TMonoSingleton<GameManager>.Instance.gameWorld.character.Initialize(1);
        Boss boss = TMonoSingleton<GameManager>.Instance.GetCurrentBoss();
        TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossState.Open(boss.BossFaceIcon);
        TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossState.UpdateBossHP(boss.GetBossHP);
        boss.BossAnimator.Play("boss00_idle");
    }

    public void OnClickGoResult()
    {
        TMonoSingleton<GameManager>.Instance.FinishGame();
        this.Close();
    }

    public override void Open()
    {
        base.Open();
        m_aniImgBear.speed = 1.0f;
        TMonoSingleton<UIManager>.Instance.PopUpOpen();
        // Opening pauses both the system and the game; Close resumes the system, and the game only
        // when no continue happened.
        TMonoSingleton<PelbeLor.SystemManager>.Instance.Pause();
        TMonoSingleton<GameManager>.Instance.Pause();
        TMonoSingleton<UIManager>.Instance.uiNotice.Open();
        // The price label is looked up by name across the whole scene on each Open.
        m_continueCoinPriceText = GameObject.Find("Price").GetComponent<Text>();
        m_continueCoinPriceText.text = string.Empty + m_continueCoinPrice;
        TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.gameObject.SetActive(false);
        m_isPlayGame = false;
        // The ad button is reset to enabled on each Open and disabled only when GetVideoTurn
        // returns None.
        m_btContiueAds.interactable = true;
        m_imgFree.SetActive(true);
        m_imgDisbleFree.SetActive(false);
        if (TMonoSingleton<DRABEROAdManager>.Instance.GetVideoTurn() == DRABEROAdManager.AdsTurn.None)
        {
            this.disabledAdsButton();
        }
    }

    private void disabledAdsButton()
    {
        m_btContiueAds.interactable = false;
        m_imgFree.SetActive(false);
        m_imgDisbleFree.SetActive(true);
    }

    public override void Close()
    {
        base.Close();
        TMonoSingleton<UIManager>.Instance.uiNotice.Close();
        TMonoSingleton<UIManager>.Instance.PopUpClose();
        TMonoSingleton<PelbeLor.SystemManager>.Instance.Resume();

        TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
        // Closing without a continue resumes the game; after playGame, Continue has already
        // restarted it.
        if (!m_isPlayGame)
        {
            TMonoSingleton<GameManager>.Instance.Resume();
        }
    }

    public bool IsAct()
    {
        return this.gameObject.activeSelf;
    }

    public void OnScreenPointerDown()
    {
        // Holding the pointer runs the bear at 15× speed, and releasing it restores normal speed.
        m_aniImgBear.speed = 15.0f;
    }

    public void OnScreenPointerUp()
    {
        m_aniImgBear.speed = 1.0f;
    }
}
