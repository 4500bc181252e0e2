/*
 * Drives the mission popup, which shows three missions, the mission level and the next outfit
 * unlock, and lets the player spend coins to skip a mission. Initialize caches the child widgets
 * by hierarchy path, and SetData fills them from MissionManager and DataManager. SetData runs
 * again on every Open and after each skip, so it also refreshes the shared m_unlockLevel. A skip
 * that clears all missions plays the stamp animation, then levels up, may grant an outfit,
 * refreshes and saves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using PelbeLor;
using PelbeLor.Library.Unity;


public class UIMission : UIBase
{
    /// <summary>
    /// Array sizes and the loops over Mission1 to Mission3 children all depend on this count.
    /// </summary>
    private const int m_kMissionCount = 3;
    /// <summary>
    /// State name given both to Play and to the wait coroutine, so the two must match.
    /// </summary>
    private const string m_kStampAni = "stamp00";

    private Text[] m_missionText;
    private Text[] m_missionSkipCost;

    private Button[] m_btSkip;

    private Image[] m_Icon;
    private Image[] m_CheckIcon;

    private Text m_levelText;
    private Text m_nextLevelText;

    private Image m_bearIcon;
    private Text m_nextRewardLevel;

    private Text m_lbMission;
    private Text m_lbUnlock;

    private Animator m_stampAnimator;

    /// <summary>
    /// Set by SetData from the current, pre-level-up mission level and read by the skip callback
    /// after LevelUp, so SetData must run before LevelUp.
    /// </summary>
    private int m_unlockLevel;

    public override void Initialize()
    {
        // The popup's exit callback is OnClickExit, so its close path also reopens the ready
        // screen.
        m_popUp = new UIPopUp(gameObject, 1, OnClickExit);

        m_missionText = new Text[m_kMissionCount];
        m_missionSkipCost = new Text[m_kMissionCount];

        m_btSkip = new Button[m_kMissionCount];

        m_Icon = new Image[m_kMissionCount];
        m_CheckIcon = new Image[m_kMissionCount];

        m_levelText = transform.FindChild(string.Format("PanelBack/PanelBack/MissionBack/ImgLevel/Text")).GetComponent<Text>();
        m_nextLevelText = transform.FindChild(string.Format("PanelBack/PanelBack/RewardBack/LvText")).GetComponent<Text>();
        m_bearIcon = transform.FindChild(string.Format("PanelBack/PanelBack/RewardBack/Icon")).GetComponent<Image>();

        for (int i = 0; i < m_kMissionCount; ++i)
        {
            // The child names are 1-based (Mission1 to Mission3), so i + 1 maps array slot 0 to
            // Mission1.
            m_missionText[i] = transform.FindChild(string.Format("PanelBack/PanelBack/MissionBack/Mission{0}/Text", i + 1)).GetComponent<Text>();
            m_missionSkipCost[i] = transform.FindChild(string.Format("PanelBack/PanelBack/MissionBack/Mission{0}/BtClicked/Text", i + 1)).GetComponent<Text>();

            m_btSkip[i] = transform.FindChild(string.Format("PanelBack/PanelBack/MissionBack/Mission{0}/BtClicked", i + 1)).GetComponent<Button>();


            m_Icon[i] = transform.FindChild(string.Format("PanelBack/PanelBack/MissionBack/Mission{0}/Icon", i + 1)).GetComponent<Image>();
            m_CheckIcon[i] = transform.FindChild(string.Format("PanelBack/PanelBack/MissionBack/Mission{0}/CheckIcon", i + 1)).GetComponent<Image>();
        }

        m_lbMission = transform.FindChild("PanelBack/PanelBack/MissionTitle").GetComponent<Text>();
        m_lbUnlock = transform.FindChild("PanelBack/PanelBack/RewardBack/Text").GetComponent<Text>();

        m_stampAnimator = transform.FindChild("PanelBack/PanelBack/Stamp/StampAni").GetComponent<Animator>();
        SetData();
    }

    private void SetData()
    {
        string[] MissionTexts = TMonoSingleton<MissionManager>.Instance.GetMissionText();
        int[] MissionSkipCost = TMonoSingleton<MissionManager>.Instance.GetMissionSkipCost();

        int level = TMonoSingleton<MissionManager>.Instance.GetMissionLevel();

        // The "00" format pads to two digits, so level 5 shows as "Lv.05".
        m_levelText.text = "Lv." + level.ToString("00");

        for (int i = 0; i < m_kMissionCount; ++i)
        {
            // Mission texts are string keys, resolved to localized text and a matching font.
            m_missionText[i].text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString(MissionTexts[i]);
            m_missionText[i].font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont(MissionTexts[i]);
            
            m_missionSkipCost[i].text = MissionSkipCost[i].ToString();

            bool isClear = TMonoSingleton<MissionManager>.Instance.IsMissionClear(i);
            // A cleared mission gets a deeper orange, shows its check icon and hides its skip
            // button.
            m_missionText[i].color = isClear ? new Color(0.9019f, 0.4588f, 0.0588f) : new Color(0.7607f, 0.5568f, 0f);
            m_CheckIcon[i].gameObject.SetActive(isClear);
            m_btSkip[i].gameObject.SetActive(!isClear);

            m_Icon[i].sprite = TMonoSingleton<MissionManager>.Instance.GetSprite(i);

        }

        m_unlockLevel = 1;

        OutfitType unlockType = OutfitType.Invaild;

        // Enum.GetValues returns the values sorted by their numeric value, so outfits are scanned
        // in enum order.
        foreach (OutfitType type in Enum.GetValues(typeof(OutfitType)))
        {
            // The unlock level is read before the Invaild check, so the last value assigned is
            // always the one from the type that stopped the loop, or from the last type if none
            // did.
            m_unlockLevel = TMonoSingleton<DataManager>.Instance.OutfitDataStorage.OutfitDataPack[(int)type].unlockLevel;
            unlockType = type;

            if (unlockType == OutfitType.Invaild)
            {
                continue;
            }
            
            // Stops at the first outfit whose unlock level is at least the current level. With
            // level 10, an unlock level of 10 stops here (9 < 10), while 9 moves on to the next
            // type.
            if (level - 1 < m_unlockLevel)
                break;
            
        }

        // The BossImg index is the enum value minus one, except for Gorila, where it is plus one.
        // A type with value 3 uses BossImg[2].
        int spriteIndex = (unlockType == OutfitType.Gorila) ? 1 : -1;

        m_bearIcon.sprite = TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossState.BossImg[(int)unlockType + spriteIndex];

        m_nextLevelText.text = "Lv."+m_unlockLevel.ToString("00");

        m_lbMission.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.mission");
        m_lbMission.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.mission");

        m_lbUnlock.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.unlock");
        m_lbUnlock.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.unlock");
    }

    public override void Open()
    {
        TMonoSingleton<UIManager>.Instance.PopUpOpen();
        TMonoSingleton<UIManager>.Instance.uiNotice.SetBestScoreActive(false);

        // The stamp may still be active from a previous all-clear, so it is hidden before the
        // refresh.
        m_stampAnimator.gameObject.SetActive(false);
        SetData();
        base.Open();
    }

    public override void Close()
    {
        TMonoSingleton<UIManager>.Instance.PopUpClose();
        base.Close();
    }
    
    public void OnClickSkipButton(int index)
    {
        // ChangeCoin takes the negated cost and reports success. A failed charge opens the
        // purchase UI instead.
        if(TMonoSingleton<UserManager>.Instance.ChangeCoin(-TMonoSingleton<MissionManager>.Instance.GetMissionSkipCost()[index]))
        {
            // The mission work runs in the callback passed to UpdateCoin, not right after the
            // charge.
            TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(() =>
            {
                TMonoSingleton<MissionManager>.Instance.MissionSkip(index);

                if (TMonoSingleton<MissionManager>.Instance.IsMissionAllClear())
                {
                    // Refreshes before leveling up so that every mission shows as checked under
                    // the stamp and m_unlockLevel matches the pre-level-up level.
                    SetData();

                    m_stampAnimator.gameObject.SetActive(true);
                    m_stampAnimator.Play(m_kStampAni);
                    StartCoroutine(STSUtility.PlayAndWaitForAnimation(m_stampAnimator, m_kStampAni, () =>
                    {
                        m_stampAnimator.gameObject.SetActive(false);

                        int preUserLevel = TMonoSingleton<MissionManager>.Instance.GetMissionLevel();

                        TMonoSingleton<MissionManager>.Instance.LevelUp();

                        // After LevelUp, level minus one is the old level, so this fires when the
                        // cleared level equals the unlock level. With m_unlockLevel 10 it checks
                        // and grants outfit 10 / 5 = 2.
                        if (TMonoSingleton<MissionManager>.Instance.GetMissionLevel() - 1 == m_unlockLevel
                            && !TMonoSingleton<CostumeManager>.Instance.GetOutfitlList[m_unlockLevel / 5])
                        {
                            TMonoSingleton<UIManager>.Instance.uiEffect.GetBearEffect((OutfitType)(m_unlockLevel / 5));
                            TMonoSingleton<CostumeManager>.Instance.SetOutfitList((OutfitType)(m_unlockLevel / 5));
                        }
                        if (preUserLevel == MissionManager.kMaxLevel
                                && !TMonoSingleton<CostumeManager>.Instance.GetOutfitlList[m_unlockLevel / 5]) 
                        {
                            // 29레밸에서는 곰이 등장하지 않는다. 30레벨에는 첫 도전곰 등장
                            TMonoSingleton<UIManager>.Instance.uiEffect.GetBearEffect((OutfitType)(m_unlockLevel / 5));
                            TMonoSingleton<CostumeManager>.Instance.SetOutfitList((OutfitType)(m_unlockLevel / 5));
                        }
                        // Refreshes for the new level, then persists mission state.
                        SetData();
                        TMonoSingleton<MissionManager>.Instance.SaveProperty();

                    }));
                }
                else
                {
                    // Saves before refreshing when not all missions are cleared yet.
                    TMonoSingleton<MissionManager>.Instance.SaveProperty();
                    SetData();
                }

            }, 0.2f, true);
        }
        else
        {
            TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
        }
    }

    public void OnClickExit()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
     
        Close();
        // Leaving the popup always returns to the ready screen.
        UIManager.Instance.UiReady.Open();
    }
}
