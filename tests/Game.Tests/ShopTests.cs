/*
 * Tests for the shop screens (gacha, bingo board, item panel, outfit, missions and the store),
 * each driven through its managers from the ready screen that ReadyScreen reaches. The asserts
 * check coin balances against the starting 3000, item and outfit ownership, and the results of
 * purchases. Paid steps turn Prime31.IAP.SetPurchaseSucceedsForTest on and set it back to false in
 * a finally block, so a failing assert cannot leave purchases succeeding for later tests.
 */
using PelbeLor.Library.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Play
{
    /// <summary>
    /// Dismisses the sorry message and waits until the TouchDisabled object under PopUp UI is
    /// inactive before pressing start. It then waits for the ready screen, which every test in this
    /// class starts from.
    /// </summary>
    static UIManager ReadyScreen()
    {
        UIManager ui = StartToMenu();
        ui.UiSorryMessage.OnClickOk();
        Until(() => !GameObject.Find("PopUp UI").transform.FindChild("TouchDisabled").gameObject.activeSelf);
        ui.uiMenu.OnClickStart();
        Until(() => ui.UiReady.gameObject.activeSelf);
        return ui;
    }

    static bool Active(string path)
    {
        // True when GameHost.Existing returns an object for the path.
        return GameHost.Existing(path) != null;
    }

    [Fact]
    public void GachaDrawsAnItemShowsItOnTheBingoBoardAndLetsYouLeave()
    {
        UIManager ui = ReadyScreen();
        // The price of one draw, read from the blindGiftCoin field of game data row 1; one draw
        // from 3000 coins leaves 3000 - gold.
        int gold = DataManager.Instance.gameDataStorage.GetGameData(1).blindGiftCoin;

        ui.UiReady.OnClickGacha();
        Assert.Equal(3000 - gold, UserManager.Instance.GetCoin);
        Until(() => ui.UiGacha.gameObject.activeSelf && Active("PopUp UI/UIGacha/BtScreenTouch"));
        int item = GachaManager.Instance.CurrentGachaId;
        Assert.Contains(item, UserManager.Instance.GetItemList);
        // Item ids start at 1 and the probability list starts at 0, so item 6 is entry 5.
        Assert.Equal(0.5f, UserManager.Instance.GetItemProbList[item - 1]);

        ui.UiGacha.OnClickScreen();
        Until(() => ui.UiBingo.gameObject.activeSelf);
        // After the screen tap, the bingo board is shown and the Back and ReGacha buttons become
        // available.
        Until(() => Active("PopUp UI/UIGacha/BtBack") && Active("PopUp UI/UIGacha/BtReGacha"));

        ui.UiGacha.OnClickReGacha();
        // A second draw charges the price again, so the balance becomes 3000 - 2 * gold.
        Until(() => UserManager.Instance.GetCoin == 3000 - 2 * gold && Active("PopUp UI/UIGacha/BtScreenTouch"));
        ui.UiGacha.OnClickScreen();
        Until(() => Active("PopUp UI/UIGacha/BtBack"));
        ui.UiGacha.OnClickBack();
        Assert.True(ui.UiReady.gameObject.activeSelf);
        Assert.False(ui.UiBingo.gameObject.activeSelf);
    }

    [Fact]
    public void CompletingABingoRowGivesItsReward()
    {
        UIManager ui = ReadyScreen();
        foreach (int owned in new[] { 1, 2, 3, 4, 5 }) UserManager.Instance.AddGetItem(owned);
        // Items 1 to 5 are already owned, and only entry 5 has a probability, so the next draw
        // must be item 6.
        for (int i = 0; i < 36; i++) UserManager.Instance.GetItemProbList[i] = i == 5 ? 1f : 0f;

        ui.UiReady.OnClickGacha();
        Until(() => Active("PopUp UI/UIGacha/BtScreenTouch"));
        Assert.Equal(6, GachaManager.Instance.CurrentGachaId);
        // Drawing item 6 completes a row, and the row's reward, item 37, is added to the owned
        // list.
        Assert.Contains(37, UserManager.Instance.GetItemList);
        ui.UiGacha.OnClickScreen();
        Until(() => Active("PopUp UI/UIGacha/BtBack"));
        // The reward's icon must be the sprite shown on the gacha animation's item_icon00.
        Assert.Equal(CostumeManager.Instance.GetItemIconSprite(37),
            GachaManager.Instance.AniController.transform.FindChild("gacha_item/item_icon00").GetComponent<SpriteRenderer>().sprite);
    }

    /// <summary>The item panel has scrolled to the item and describes it.</summary>
    static bool Focused(int item)
    {
        string name = DataManager.Instance.stringBagStorage.GetString(DataManager.Instance.costumeDataStorage.CostumeDataPack[item].description);
        // Expected scroll position is item / 48 - 1 / 96; for item 21 that is 42/96 - 1/96 =
        // 41/96, about 0.4271, within 1e-5.
        return TextAt("PopUp UI/UIItemPanel/PanelBack/PanelDescription/TextItemName") == name
            && Mathf.Abs(GameObject.Find("PopUp UI/UIItemPanel/PanelBack/PanelItem").GetComponent<ScrollRect>().horizontalNormalizedPosition - (item / 48f - 1 / 96f)) < 1e-5f;
    }

    [Fact]
    public void ItemsAreEquippedWhenOwnedAndBoughtOnlyWhenPaid()
    {
        UIManager ui = ReadyScreen();
        // Damage is compared to three decimal places; after the increase and equipping item 21 it
        // must be 1.05 × 1.1, about 1.155.
        Assert.Equal(1f, GameStatManager.Instance.AttackDamage, 3);
        UserManager.Instance.IncreaseAttackDamage();
        UserManager.Instance.AddGetItem(21);
        ui.UiReady.OnClickItem();
        Assert.True(ui.UiBingo.gameObject.activeSelf);

        // Clicks the board entry by path and by the handler name OnClickItem.
        GameHost.Click("PopUp UI/UIBingo/Board/Item21", "OnClickItem", null);
        Until(() => Focused(21));
        Assert.True(Active("PopUp UI/UIItemPanel/PanelBack/PanelDescription/Buttons/BtSelect"));
        ui.UiItemPanel.OnClickChange();
        Assert.Equal(21, UserManager.Instance.GetCurrentItemId);
        Assert.Equal(CostumeManager.Instance.GetItemSprite(21),
            GameManager.Instance.gameWorld.transform.FindChild("Character/Character/cha_head00/item/cha_item00").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(1.05f * 1.1f, GameStatManager.Instance.AttackDamage, 3);
        Assert.Equal(0f, GameStatManager.Instance.FeverTime);

        ui.UiReady.OnClickItem();
        GameHost.Click("PopUp UI/UIBingo/Board/Item07", "OnClickItem", null);
        Until(() => Focused(7));
        Assert.True(Active("PopUp UI/UIItemPanel/PanelBack/PanelDescription/Buttons/BtBuyPurchase"));
        // With purchases failing, the buy click must leave item 7 unowned.
        ui.UiItemPanel.OnClickBuyItem();
        Assert.DoesNotContain(7, UserManager.Instance.GetItemList);

        Prime31.IAP.SetPurchaseSucceedsForTest(true);
        try
        {
            ui.UiItemPanel.OnClickBuyItem();
            Assert.Contains(7, UserManager.Instance.GetItemList);
            // A paid purchase adds the item and leaves the gacha screen active.
            Assert.True(ui.UiGacha.gameObject.activeSelf);
        }
        finally { Prime31.IAP.SetPurchaseSucceedsForTest(false); }
    }

    [Fact]
    public void OwnedBearsAreWornAndLockedOnesMustBeBought()
    {
        UIManager ui = ReadyScreen();
        ui.UiReady.OnClickOutfit();
        ScrollRect models = GameObject.Find("PopUp UI/UIOutfit/PanelBack/PanelModel").GetComponent<ScrollRect>();

        // Scrolls to step 8 of the model list: 0.111 + 8 × (1/9 - 0.012) ≈ 0.9039, where the
        // locked Lion is shown.
        models.horizontalNormalizedPosition = 0.111f + 8 * (1f / 9 - 0.012f);
        Until(() => Active("PopUp UI/UIOutfit/PanelBack/PanelDescription/Buttons/BtBuyPurchase"));
        Assert.False(Active("PopUp UI/UIOutfit/PanelBack/PanelDescription/Buttons/BtSelect"));
        ui.UIOutfit.OnClickBuymodel();
        // The unpaid click must leave the Lion locked.
        Assert.False(CostumeManager.Instance.GetOutfitlList[(int)OutfitType.Lion]);

        Prime31.IAP.SetPurchaseSucceedsForTest(true);
        try { ui.UIOutfit.OnClickBuymodel(); }
        finally { Prime31.IAP.SetPurchaseSucceedsForTest(false); }
        Assert.True(CostumeManager.Instance.GetOutfitlList[(int)OutfitType.Lion]);

        ui.UIOutfit.OnClickChange();
        Assert.Equal(OutfitType.Lion, CostumeManager.Instance.CurrentOutfitType);
        Assert.True(ui.UiReady.gameObject.activeSelf);
    }

    [Fact]
    public void SkippingAllThreeMissionsLevelsUpAndUnlocksThatLevelsBear()
    {
        // Set before startup so the mission screen opens at level 5.
        PlayerPrefs.SetInt("missionLevel", 5);
        UIManager ui = ReadyScreen();
        ui.UiReady.OnClickMission();
        Assert.True(ui.UIMission.gameObject.activeSelf);
        Assert.Equal("Defeat 1 boss in one game", TextAt("PopUp UI/UIMission/PanelBack/PanelBack/MissionBack/Mission3/Text"));
        int[] costs = MissionManager.Instance.GetMissionSkipCost();
        Assert.Equal(new[] { 175, 175, 175 }, costs);

        for (int i = 0; i < 3; i++)
        {
            ui.UIMission.OnClickSkipButton(i);
            // Also accepts level 6 because the third skip can level up at once, which clears the
            // mission states.
            Until(() => MissionManager.Instance.IsMissionClear(i) || MissionManager.Instance.GetMissionLevel() == 6);
        }
        Until(() => MissionManager.Instance.GetMissionLevel() == 6);
        // Three skips at 175 each: 3000 - 525 = 2475.
        Assert.Equal(3000 - costs[0] - costs[1] - costs[2], UserManager.Instance.GetCoin);
        Until(() => CostumeManager.Instance.GetOutfitlList[(int)OutfitType.Panda]);
        Assert.Equal(6, PlayerPrefs.GetInt("missionLevel"));
        // After the level-up, mission 0 of the new level starts uncleared.
        Assert.False(MissionManager.Instance.IsMissionClear(0));

        // the get-a-bear effect ends by itself and gives touch back
        Until(() => !Active("Main UI/UIEffect/GetBearEffect") && !Active("PopUp UI/TouchDisabled"));
    }

    [Fact]
    public void AMissionClearedInARunShowsTheMissionResult()
    {
        GameWorld world = StartRun();
        // Sets the run's fish count to 20 before finishing, which must clear mission 1 and show
        // its result popup.
        world.MissionCountDict[MissionType.kTotalFish] = 20;
        GameManager.Instance.FinishGame();
        Assert.True(UIManager.Instance.UIPopUpMissionResult.gameObject.activeSelf);
        Assert.True(MissionManager.Instance.IsMissionClear(1));
    }

    [Fact]
    public void TheStoreGrantsNothingUnpaidAndCoinsOrNoAdsOncePaid()
    {
        UIManager ui = ReadyScreen();
        ui.UiPurchase.Open();
        Assert.Equal("$0.99", ui.UiPurchase.transform.FindChild("BackPanel/Back/BtNoAds/Text").GetComponent<UnityEngine.UI.Text>().text);

        ui.UiPurchase.OnClickBtGold(2);
        ui.UiPurchase.OnClickNoAds();
        // Neither unpaid click may add coins or turn on no-ads.
        Assert.Equal(3000, UserManager.Instance.GetCoin);
        Assert.False(PelbeLor.Library.DRABEROPurchaseManager.Instance.CheckNoAds());

        Prime31.IAP.SetPurchaseSucceedsForTest(true);
        try
        {
            // The store is opened again before each paid click.
            ui.UiPurchase.Open();
            ui.UiPurchase.OnClickBtGold(2);
            ui.UiPurchase.Open();
            ui.UiPurchase.OnClickNoAds();
            Assert.True(PelbeLor.Library.DRABEROPurchaseManager.Instance.CheckNoAds());
        }
        finally { Prime31.IAP.SetPurchaseSucceedsForTest(false); }
        // The paid gold pack adds the value of purchase data 2 to the balance.
        Assert.Equal(3000 + DataManager.Instance.purchaseDataStorage.GetPurchaseData(2).value, UserManager.Instance.GetCoin);
    }
}
