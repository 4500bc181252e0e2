/*
 * Runs the pre-game screen where the player spends coins on permanent upgrades for three stats and
 * chooses one-run boosts before starting a game. Initialize caches child widgets by hierarchy path
 * and writes the boost prices once. Open and every successful purchase call UpdateUIValues, which
 * reads levels from UserManager and prices and bonuses from DataManager. Each upgrade click
 * charges the price for the cached current level, raises the level, logs an analytics event and
 * refreshes. OnClickStart totals the selected boost prices, charges them in one ChangeCoin call,
 * records the choices in BoostManager and then starts the game.
 */
using PelbeLor.Library.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIBoost : UIBase
{
    /// <summary>
    /// Level at which an upgrade counts as maxed; UpdateUIValues tests with ==, so a level above 20
    /// would not get the max display.
    /// </summary>
    private const int kMaxLevel = 20;

    Text m_textScoreGold;
    Text m_textStaminaGold;
    Text m_textAttackGold;

    Text m_textScoreLevel;
    Text m_textStaminaLevel;
    Text m_textAttackLevel;

    Text m_textScoreValue;
    Text m_textStaminaValue;
    Text m_textAttackValue;

    /// <summary>
    /// Copies of the UserManager levels taken in UpdateUIValues; the click handlers price purchases
    /// from these, so they must be refreshed after every level change or the next click would
    /// charge the old level's price.
    /// </summary>
    int m_scoreBonusLevel;
    int m_staminaBonusLevel;
    int m_attackDamageLevel;

    GameObject m_scoreMaxImg;
    GameObject m_staminaMaxImg;
    GameObject m_attackMaxImg;
    GameObject m_scoreLevelImg;
    GameObject m_staminaLevelImg;
    GameObject m_attackLevelImg;

    // boost selection
    Button m_btScore;
    Button m_btStamina;
    Button m_btAttack;
    /// <summary>
    /// Each boost toggle is an On/Off object pair; OnClickStart treats the On object's activeSelf
    /// as the selection, and resetBoostButtons flips every pair back to Off.
    /// </summary>
    GameObject m_btScoreBoostOn;
    GameObject m_btScoreBoostOff;
    GameObject m_btTimeBoostOn;
    GameObject m_btTimeBoostOff;
    GameObject m_btShieldBoostOn;
    GameObject m_btShieldBoostOff;

    // text mul
    Text m_lbUpgrade;
    Text m_lbScoreBonus;
    Text m_lbStaminaBonus;
    Text m_lbAttackDamage;
    Text m_lbBoost;
    Text m_lbScoreItem;
    Text m_lbStaminaItem;
    Text m_lbShieldItem;

    //
    // Super Class Implements
    //
    public override void Initialize()
    {
        // The popup helper is given OnClickBack, so backing out through it returns to the ready
        // screen.
        m_popUp = new UIPopUp(this.gameObject, 1, OnClickBack);

        // Paths must match the prefab hierarchy exactly; if FindChild finds nothing, the chained
        // GetComponent or gameObject access throws a NullReferenceException.
        m_btScore = transform.FindChild("BackPanel/UpgradePanel/BtScore").GetComponent<Button>();
        m_btStamina = transform.FindChild("BackPanel/UpgradePanel/BtStamina").GetComponent<Button>();
        m_btAttack = transform.FindChild("BackPanel/UpgradePanel/BtAttack").GetComponent<Button>();

        m_textScoreGold = transform.FindChild("BackPanel/UpgradePanel/BtScore/TextGold").GetComponent<Text>();
        m_textStaminaGold = transform.FindChild("BackPanel/UpgradePanel/BtStamina/TextGold").GetComponent<Text>();
        m_textAttackGold = transform.FindChild("BackPanel/UpgradePanel/BtAttack/TextGold").GetComponent<Text>();

        m_textScoreLevel = transform.FindChild("BackPanel/UpgradePanel/BtScore/TextLevel").GetComponent<Text>();
        m_textStaminaLevel = transform.FindChild("BackPanel/UpgradePanel/BtStamina/TextLevel").GetComponent<Text>();
        m_textAttackLevel = transform.FindChild("BackPanel/UpgradePanel/BtAttack/TextLevel").GetComponent<Text>();

        m_textScoreValue = transform.FindChild("BackPanel/UpgradePanel/BtScore/TextValue").GetComponent<Text>();
        m_textStaminaValue = transform.FindChild("BackPanel/UpgradePanel/BtStamina/TextValue").GetComponent<Text>();
        m_textAttackValue = transform.FindChild("BackPanel/UpgradePanel/BtAttack/TextValue").GetComponent<Text>();

        m_scoreMaxImg = transform.FindChild("BackPanel/UpgradePanel/BtScore/ImgMax").gameObject;
        m_staminaMaxImg = transform.FindChild("BackPanel/UpgradePanel/BtStamina/ImgMax").gameObject;
        m_attackMaxImg = transform.FindChild("BackPanel/UpgradePanel/BtAttack/ImgMax").gameObject;

        m_scoreLevelImg = transform.FindChild("BackPanel/UpgradePanel/BtScore/ImgLv").gameObject;
        m_staminaLevelImg = transform.FindChild("BackPanel/UpgradePanel/BtStamina/ImgLv").gameObject;
        m_attackLevelImg = transform.FindChild("BackPanel/UpgradePanel/BtAttack/ImgLv").gameObject;

        // boost select
        m_btScoreBoostOn = transform.FindChild("BackPanel/BoostPanel/ScoreSet/Toggle/BtClicked").gameObject;
        m_btScoreBoostOff = transform.FindChild("BackPanel/BoostPanel/ScoreSet/Toggle/Background").gameObject;
        m_btTimeBoostOn = transform.FindChild("BackPanel/BoostPanel/TimeSet/Toggle/BtClicked").gameObject;
        m_btTimeBoostOff = transform.FindChild("BackPanel/BoostPanel/TimeSet/Toggle/Background").gameObject;
        m_btShieldBoostOn = transform.FindChild("BackPanel/BoostPanel/ShieldSet/Toggle/BtClicked/").gameObject;
        m_btShieldBoostOff = transform.FindChild("BackPanel/BoostPanel/ShieldSet/Toggle/Background").gameObject;

        // price
        transform.FindChild("BackPanel/BoostPanel/ScoreSet/Toggle/BtClicked/Price").GetComponent<Text>().text = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).scoreUpCoin.ToString();
        transform.FindChild("BackPanel/BoostPanel/ScoreSet/Toggle/Background/Price").GetComponent<Text>().text = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).scoreUpCoin.ToString();

        transform.FindChild("BackPanel/BoostPanel/TimeSet/Toggle/BtClicked/Price").GetComponent<Text>().text = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).timeUpCoin.ToString();
        transform.FindChild("BackPanel/BoostPanel/TimeSet/Toggle/Background/Price").GetComponent<Text>().text = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).timeUpCoin.ToString();

        transform.FindChild("BackPanel/BoostPanel/ShieldSet/Toggle/BtClicked/Price").GetComponent<Text>().text = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).shieldCoin.ToString();
        transform.FindChild("BackPanel/BoostPanel/ShieldSet/Toggle/Background/Price").GetComponent<Text>().text = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).shieldCoin.ToString();

    
        // text mul
        m_lbUpgrade = transform.FindChild("BackPanel/UpgradePanel/LbUpgrade").GetComponent<Text>();
        m_lbScoreBonus = transform.FindChild("BackPanel/UpgradePanel/LbScoreBonus").GetComponent<Text>();
        m_lbStaminaBonus = transform.FindChild("BackPanel/UpgradePanel/LbStaminaBonus").GetComponent<Text>();
        m_lbAttackDamage = transform.FindChild("BackPanel/UpgradePanel/LbAttackDamage").GetComponent<Text>();

        m_lbBoost = transform.FindChild("BackPanel/BoostPanel/LbBoost").GetComponent<Text>();
        m_lbScoreItem = transform.FindChild("BackPanel/BoostPanel/ScoreSet/LbScoreItem").GetComponent<Text>();
        m_lbStaminaItem = transform.FindChild("BackPanel/BoostPanel/TimeSet/LbStaminaItem").GetComponent<Text>();
        m_lbShieldItem = transform.FindChild("BackPanel/BoostPanel/ShieldSet/LbShieldItem").GetComponent<Text>();
    }

    public override void Open()
    {
        // Values are refreshed before base.Open is called, so levels and prices are current when
        // the panel is opened.
        UpdateUIValues();

        TMonoSingleton<UIManager>.Instance.uiNotice.Open();
        TMonoSingleton<UIManager>.Instance.PopUpOpen();

        // The in-game UI is closed only when its object is active.
        if (TMonoSingleton<UIManager>.Instance.uiGame.gameObject.activeSelf)
            TMonoSingleton<UIManager>.Instance.uiGame.Close();

        base.Open();
    }

    public override void Close()
    {
        // Balances the PopUpOpen call made in Open.
        TMonoSingleton<UIManager>.Instance.PopUpClose();
        base.Close();
    }

    //
    // Custom Implements
    //
    void UpdateUIValues()
    {
        // Each level is shown, cached for the click handlers, then used as the key into the
        // upgrade table for that level's price and bonus.
        m_textScoreLevel.text = TMonoSingleton<UserManager>.Instance.ScoreBonusLevel.ToString();
        m_textStaminaLevel.text = TMonoSingleton<UserManager>.Instance.StaminaLevel.ToString();
        m_textAttackLevel.text = TMonoSingleton<UserManager>.Instance.AttakDamageLevel.ToString();

        m_scoreBonusLevel = TMonoSingleton<UserManager>.Instance.ScoreBonusLevel;
        m_staminaBonusLevel = TMonoSingleton<UserManager>.Instance.StaminaLevel;
        m_attackDamageLevel = TMonoSingleton<UserManager>.Instance.AttakDamageLevel;

        // The price shown is the entry for the current level, which is exactly what the matching
        // click handler charges before raising the level.
        m_textScoreGold.text = TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(m_scoreBonusLevel).price.ToString();
        m_textStaminaGold.text = TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(m_staminaBonusLevel).price.ToString();
        m_textAttackGold.text = TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(m_attackDamageLevel).price.ToString();

        // Score and attack bonuses are multipliers shown as percent over 1, e.g. 1.15 gives (1.15
        // − 1) × 100 = 15, shown as "+15%"; stamina shows its value minus 40, e.g. 55 gives "+15",
        // without rounding.
        m_textScoreValue.text = "+" + Mathf.RoundToInt((TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(TMonoSingleton<UserManager>.Instance.ScoreBonusLevel).scoreBonus - 1.0f) * 100.0f).ToString() + "%";
        m_textStaminaValue.text = "+" + (TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(m_staminaBonusLevel).staminaBonus - 40.0f).ToString();
        m_textAttackValue.text = "+" + Mathf.RoundToInt((TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(m_attackDamageLevel).attackDamage - 1.0f) * 100.0f).ToString() + "%";

        // At max level the price text becomes "Max", the button stops accepting clicks and the
        // level image is swapped for the max image; nothing in this class reverses these changes.
        if (TMonoSingleton<UserManager>.Instance.ScoreBonusLevel == kMaxLevel)
        {
            m_textScoreGold.text = "Max";
            m_textScoreGold.color = Color.white;
            m_scoreMaxImg.SetActive(true);

            m_btScore.interactable = false;
            m_scoreLevelImg.SetActive(false);
        }
        if (TMonoSingleton<UserManager>.Instance.StaminaLevel == kMaxLevel)
        {
            m_textStaminaGold.text = "Max";
            m_textStaminaGold.color = Color.white;
            m_staminaMaxImg.SetActive(true);

            m_btStamina.interactable = false;
            m_staminaLevelImg.SetActive(false);
        }
        if (TMonoSingleton<UserManager>.Instance.AttakDamageLevel == kMaxLevel)
        {
            m_textAttackGold.text = "Max";
            m_textAttackGold.color = Color.white;
            m_attackMaxImg.SetActive(true);

            m_btAttack.interactable = false;
            m_attackLevelImg.SetActive(false);
        }

        // text mul
        m_lbUpgrade.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.upgrade");
        m_lbScoreBonus.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.upgrade.score");
        m_lbStaminaBonus.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.upgrade.stamina");
        m_lbAttackDamage.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.upgrade.attack");

        m_lbUpgrade.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.upgrade");
        m_lbScoreBonus.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.upgrade.score");
        m_lbStaminaBonus.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.upgrade.stamina");
        m_lbAttackDamage.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.upgrade.attack");

        m_lbBoost.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.boost");
        m_lbScoreItem.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.boost.score");
        m_lbStaminaItem.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.boost.stamina");
        m_lbShieldItem.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.boost.shield");

        m_lbBoost.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.boost");
        m_lbScoreItem.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.boost.score");
        m_lbStaminaItem.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.boost.stamina");
        m_lbShieldItem.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.boost.shield");

    }

    public void OnClickScore()
    {
        // ChangeCoin receives the negated price and its boolean result picks the path; on false
        // the purchase screen opens and the level is left unchanged.
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        if (TMonoSingleton<UserManager>.Instance.ChangeCoin(-TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(m_scoreBonusLevel).price))
        {
            // The analytics label reads the level after IncreaseScoreBonus, so it records the
            // newly reached level.
            TMonoSingleton<UserManager>.Instance.IncreaseScoreBonus();

            GoogleAnalyticsV4.getInstance().LogEvent
            (
                "Upgrade",
                "Score Bonus Level: " + TMonoSingleton<UserManager>.Instance.ScoreBonusLevel,
                "Score Bonus",
                1001L
            );

            // Refreshing re-caches m_scoreBonusLevel, so the next click is charged at the new
            // level's price.
            UpdateUIValues();
            TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(null, 0.1f);
        }
        else
        {
            TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
        }
    }

    public void OnClickStamina()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        // Same flow as OnClickScore, using the stamina level, IncreaseStamniaBonus and its own
        // analytics event.
        if (TMonoSingleton<UserManager>.Instance.ChangeCoin(-TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(m_staminaBonusLevel).price))
        {
            TMonoSingleton<UserManager>.Instance.IncreaseStamniaBonus();

            GoogleAnalyticsV4.getInstance().LogEvent
            (
                "Upgrade",
                "Stamina Bonus Level: " + TMonoSingleton<UserManager>.Instance.StaminaLevel,
                "Stamina Bonus",
                1002L
            );

            UpdateUIValues();
            TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(null, 0.1f);
        }
        else
        {
            TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
        }
    }

    public void OnClickAttack()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        // Same flow as OnClickScore, using the attack level, IncreaseAttackDamage and its own
        // analytics event.
        if (TMonoSingleton<UserManager>.Instance.ChangeCoin(-TMonoSingleton<DataManager>.Instance.UpgradeDataStorage.GetUpgradeData(m_attackDamageLevel).price))
        {
            TMonoSingleton<UserManager>.Instance.IncreaseAttackDamage();
            
            GoogleAnalyticsV4.getInstance().LogEvent
            (
                "Upgrade",
                "Attack Damage Level: " + TMonoSingleton<UserManager>.Instance.AttakDamageLevel,
                "Attack Damage",
                1003L
            );

            UpdateUIValues();
            TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(null, 0.1f);
        }
        else
        {
            TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
        }
    }

    public void OnClickStart()
    {
        // Selections are read from the On objects before anything else, because the failure path
        // resets those objects.
        bool scoreBoostToggled = m_btScoreBoostOn.activeSelf;
        bool timeBoostToggled = m_btTimeBoostOn.activeSelf;
        bool shieldBoostToggled = m_btShieldBoostOn.activeSelf;

        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        // Each selected boost adds its price and each unselected one adds 0, e.g. score at 100 and
        // shield at 300 selected with time not selected gives 400.
        int boostCoinSum = (scoreBoostToggled ? 1 : 0) * TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).scoreUpCoin
                            + (timeBoostToggled ? 1 : 0) * TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).timeUpCoin
                            + (shieldBoostToggled ? 1 : 0) * TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).shieldCoin;
        // All selected boosts are charged in one call. Even with nothing selected, ChangeCoin(0)
        // is called and the game starts only if it returns true.
        if (TMonoSingleton<UserManager>.Instance.ChangeCoin(-boostCoinSum))
        {
            // Every boost type gets an explicit true or false, so each type's use is set for this
            // run whether or not it was chosen.
            TMonoSingleton<BoostManager>.Instance.SetBoostUse(BoostType.kScore, scoreBoostToggled);
            TMonoSingleton<BoostManager>.Instance.SetBoostUse(BoostType.kStamina, timeBoostToggled);
            TMonoSingleton<BoostManager>.Instance.SetBoostUse(BoostType.kShield, shieldBoostToggled);

            // When coins were spent, startGame is passed to UpdateCoin as its callback and runs
            // from there; otherwise it runs at once.
            if(boostCoinSum > 0)
            {
                TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(() => startGame(),0.6f, true);
            }
            else
            {
                startGame();
            }
        }
        else
        {
            // When the charge fails, the toggles return to Off, no boost use is recorded and the
            // purchase screen opens.
            resetBoostButtons();
            TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
        }
    }

    private void startGame()
    {
        // The panel closes first, which also calls PopUpClose; then the game starts and the main
        // background music stops.
        Close();
        TMonoSingleton<GameManager>.Instance.StartGame();
        TMonoSingleton<SoundManager>.Instance.StopSound(SoundType.kBgmMain);
    }

    private void resetBoostButtons()
    {
        // Keeps each On/Off pair opposite; OnClickStart reads only the On side.
        m_btScoreBoostOn.SetActive(false);
        m_btScoreBoostOff.SetActive(true);

        m_btTimeBoostOn.SetActive(false);
        m_btTimeBoostOff.SetActive(true);

        m_btShieldBoostOn.SetActive(false);
        m_btShieldBoostOff.SetActive(true);
    }

    public void OnClickBack()
    {
        // Also reached as the popup's back action; it closes this panel and reopens the ready
        // screen.
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);
        Close();
        TMonoSingleton<UIManager>.Instance.UiReady.Open();
    }
}
