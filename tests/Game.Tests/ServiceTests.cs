/*
 * Walks the menu services and checks their effects. It covers the option toggles and messages,
 * language switching and its persistence, Facebook login with score posting, ranking, the rival
 * score and a friend's picture, game service sign-in and reports, interstitial ads every second
 * run, video rewards, the free coin reminder, message popups and progress saved across a quit and
 * restart. Tests reach each service through UI handlers from StartToMenu or a run. They then
 * assert on the manager singletons, the Social and ad counters and the scheduled notifications.
 */
using PelbeLor.Library;
using UnityEngine;
using Xunit;

public class ServiceTests : Play
{
    [Fact]
    public void OptionsSwitchSoundRestoreNothingResetTutorialsAndChangeTheLanguage()
    {
        UIManager ui = StartToMenu();
        ui.uiMenu.OnClickOption();
        ui.UiOption.OnClickSound(false);
        ui.UiOption.OnClickMusic(false);
        Assert.False(OptionManager.Instance.FxEnable);
        Assert.False(OptionManager.Instance.BGMEnable);
        // Turning music off shows the music-off button in the option panel.
        Assert.True(GameHost.Existing("PopUp UI/UIOption/BackPanel/BtMusicOff") != null);

        ui.UiOption.OnClickRestorePuchase();
        // The purchase restore shows the restore fail message.
        Assert.Equal(DataManager.Instance.stringBagStorage.GetString("ui.message.restore.fail"), TextAt("PopUp UI/UIPopUpMessage/BackPanel/TestMessage"));
        ui.UiPopUpMessage.OnClickOk();

        ui.uiMenu.OnClickOption();
        ui.UiOption.OnClickResetTutorial();
        Assert.Equal(DataManager.Instance.stringBagStorage.GetString("ui.message.tutorial.reset"), TextAt("PopUp UI/UIPopUpMessage/BackPanel/TestMessage"));
        ui.UiPopUpMessage.OnClickOk();

        ui.uiMenu.OnClickOption();
        ui.UiOption.OnClickLanguage();
        // The English font is LilitaOne. After switching to ko, the mission text and font change
        // to BMHANNA.
        Assert.Equal("LilitaOne", DataManager.Instance.stringBagStorage.GetFont("ui.mission").name);
        ui.UILanguage.OnClickLanguage("ko");
        ui.UiSorryMessage.OnClickOk();
        ui.uiMenu.OnClickStart();
        Until(() => ui.UiReady.gameObject.activeSelf);
        Assert.Equal("미션", TextAt("PopUp UI/UIReady/BackPanel/MissionPanel/Mission"));
        Assert.Equal("BMHANNA", DataManager.Instance.stringBagStorage.GetFont("ui.mission").name);

        // the language is kept for the next start
        StartToMenu();
        Assert.Equal("미션", DataManager.Instance.stringBagStorage.GetString("ui.mission"));
    }

    [Fact]
    public void FacebookLogsInPostsTheBestScoreRanksItShowsTheRivalAndInvites()
    {
        UIManager ui = StartToMenu();
        ui.uiMenu.OnClickFaceBookLogin();
        Assert.True(DRABEROFaceBookManager.Instance.IsLogin);
        Assert.True(GameHost.Existing("Main UI/UIMenu/Bottom/BtFaceBook/BtLogOut") != null);

        GameWorld world = PlayFromMenu();
        SliceFish(SpawnType.kRed);
        GameManager.Instance.FinishGame();
        // Waits until the post lands: a single entry of at least the run's score, and one friend
        // picture loaded.
        Until(() => DRABEROFaceBookManager.Instance.ScoreList.Count == 1 && DRABEROFaceBookManager.Instance.GetScoreInfo(0).Score >= world.GetScore
            && DRABEROFaceBookManager.Instance.FriendPictureDict.Count == 1);

        ui.uiResult.OnClickGoToMain();
        ui.UiReady.OnClickBack();
        ui.uiMenu.OnClickFaceBookRank();
        Until(() => ui.UIFaceBookFriend.m_uiFBScoerPanelList.Count == 1);
        // The score panel is the clone made in the grid. The single entry is the local player with
        // the posted score.
        string panel = "PopUp UI/UIFaceBookFriend/BackPanel/ItemBackPanel/MaskBack/GridPanel/UIFBScorePanel(Clone)/";
        Assert.Equal("Local Player", TextAt(panel + "TextName"));
        Assert.Equal(DRABEROFaceBookManager.Instance.GetScoreInfo(0).Score.ToString(), TextAt(panel + "TextScore"));
        ui.UIFaceBookFriend.Close();

        // the next run shows the score to beat
        ui.uiMenu.OnClickStart();
        Until(() => ui.UiReady.gameObject.activeSelf);
        ui.UiReady.OnClickStart();
        ui.UiBoost.OnClickStart();
        Until(() => world.IsGaming);
        // The next run shows the posted score as the one to beat.
        Assert.Equal(DRABEROFaceBookManager.Instance.GetScoreInfo(0).Score.ToString(), TextAt("Main UI/UIGame/FaceBookFriendPanel/Text"));

        // a friend's picture becomes the friend bear's face
        ui.uiGame.OnClickPause();
        ui.uiPopUpPause.OnClickStop();
        ui.UiReady.OnClickBossEdit();
        ui.UIFriendBear.OnClickFaceBookPhoto();
        // TrimEnd removes the trailing slash so the panel path names the object itself. Selecting
        // it puts the picture stored under MyUserId on the bear face.
        GameHost.Click(panel.TrimEnd('/'), "OnClickSelect", null);
        Assert.Same(DRABEROFaceBookManager.Instance.FriendPictureDict[DRABEROFaceBookManager.Instance.MyUserId],
            GameObject.Find("PopUp UI/UIFriendBear/BearModelPanel/BearBearSet/MaskHead/PivotObject/RawImage").GetComponent<UnityEngine.UI.RawImage>().texture);
        ui.UIFriendBear.Close();

        ui.UiReady.OnClickBack();
        ui.uiMenu.OnClickFaceBookLogOut();
        Assert.False(DRABEROFaceBookManager.Instance.IsLogin);
    }

    [Fact]
    public void GameServiceSignsInAtTheStartGetsTheRunsReportsAndAfterACancelWaitsForItsButtons()
    {
        StartToMenu();
        Assert.True(Social.localUser.authenticated);
        GameWorld world = PlayFromMenu();
        SliceFish(SpawnType.kFever);
        GameManager.Instance.FinishGame();
        // The run's score is reported under the bigbear_ prefixed leaderboard id, and the fever
        // slice gives the gold salmon achievement.
        Assert.Equal(world.GetScore, Social.reportedScores["bigbear_" + GameManager.kLeaderBoardId]);
        Assert.Equal(1, UserManager.Instance.AchievementList[(int)AchievementType.kGoldSalmon]);

        // A stored 0 stops the automatic sign-in at the next start. The first leaderboard click
        // then only signs in, so after two clicks the leaderboard has been shown once.
        PlayerPrefs.SetInt("GameServiceLogin", 0);
        UIManager ui = StartToMenu();
        Assert.False(Social.localUser.authenticated);
        ui.uiMenu.OnClickGameService();
        ui.UIGameService.OnClickLeaderBoard();
        Assert.True(Social.localUser.authenticated);
        ui.UIGameService.OnClickLeaderBoard();
        ui.UIGameService.OnClickAchievement();
        Assert.Equal(1, Social.shownLeaderboardUI);
        Assert.Equal(1, Social.shownAchievementsUI);
    }

    [Fact]
    public void EverySecondRunShowsAnInterstitialUnlessAdsAreRemoved()
    {
        GameWorld world = StartRun();
        UIManager ui = UIManager.Instance;
        // Counts interstitials from both ad networks together.
        System.Func<int> shown = () => GoogleMobileAds.Api.InterstitialAd.shownCount + AudienceNetwork.InterstitialAd.shownCount;
        System.Action finishAndGoToMain = () =>
        {
            GameManager.Instance.FinishGame();
            ui.uiResult.OnClickGoToMain();
        };
        System.Action playAgain = () =>
        {
            ui.UiReady.OnClickStart();
            ui.UiBoost.OnClickStart();
            Until(() => world.IsGaming);
            finishAndGoToMain();
        };
        int before = shown();
        finishAndGoToMain();
        // The first finished run shows no interstitial, and the second shows one.
        Assert.Equal(before, shown());
        playAgain();
        Assert.Equal(before + 1, shown());

        DRABEROAdManager.Instance.ActivateNoAds();
        playAgain();
        playAgain();
        // With ads removed, two more runs add no interstitial.
        Assert.Equal(before + 1, shown());
    }

    [Fact]
    public void AVideoContinuesTheRunAndAnotherGivesFreeCoins()
    {
        GameWorld world = StartRun();
        world.SetGameTime(0.1f);
        Until(() => UIManager.Instance.uiPopUpContinue.gameObject.activeSelf);
        UIManager.Instance.uiPopUpContinue.OnClickContinueAds();
        Until(() => world.IsGaming);
        // The video continue costs no coins.
        Assert.Equal(3000, UserManager.Instance.GetCoin);

        UIResult result = UIManager.Instance.uiResult;
        GameManager.Instance.FinishGame();
        result.VideoPlay();
        // The result video adds the game data's free coin amount.
        Assert.Equal(3000 + DataManager.Instance.gameDataStorage.GetGameData(1).freeCoin, UserManager.Instance.GetCoin);
    }

    [Fact]
    public void QuittingSchedulesTheFreeCoinReminderAndTheNextStartClearsIt()
    {
        GameWorld world = StartRun();
        GameManager.Instance.FinishGame();
        UIManager.Instance.uiResult.OnClickFreeCoin(true);
        // The schedule is emptied, so only the reminder made by quitting is counted.
        LocalNotification.Scheduled.Clear();

        Application.Quit();
        // Quitting schedules one reminder titled with the free coin push string, and the next
        // start clears it.
        Assert.Single(LocalNotification.Scheduled);
        Assert.Equal(DataManager.Instance.stringBagStorage.GetString("ui.push.freecoin.title"), LocalNotification.Scheduled[0].Title);

        StartToMenu();
        Assert.Empty(LocalNotification.Scheduled);
    }

    [Fact]
    public void MessagesApologyOnceAndTheExitPopupQuits()
    {
        UIManager ui = StartToMenu();
        bool ok = false, cancelled = false;
        ui.UiPopUpMessage.Open("Sure?", null, MessagePopUpType.OkAndCanCel, () => ok = true, () => cancelled = true);
        Assert.True(GameHost.Existing("PopUp UI/UIPopUpMessage/BackPanel/ButtonsPanel/BtCancel") != null);
        // Cancel runs only the cancel callback.
        ui.UiPopUpMessage.OnClickCanCel();
        Assert.True(cancelled && !ok);

        ui.UiSorryMessage.OnClickOk();
        // The apology leaves 3000 coins. After a restart it is not shown again, and the coins do
        // not change.
        Assert.Equal(3000, UserManager.Instance.GetCoin);
        StartToMenu();
        Assert.False(UIManager.Instance.UiSorryMessage.gameObject.activeSelf);
        Assert.Equal(3000, UserManager.Instance.GetCoin);

        UIManager.Instance.uiPopUpExit.Open();
        UIManager.Instance.uiPopUpExit.OnClickYes();
        // Confirming the exit popup requests the application quit.
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ProgressSurvivesQuittingAndStartingAgain()
    {
        GameWorld world = StartRun();
        SliceFish(SpawnType.kRed);
        int best = world.GetScore;
        GameManager.Instance.FinishGame();
        UserManager.Instance.AddGetItem(9);
        UserManager.Instance.IncreaseStamniaBonus();
        CostumeManager.Instance.SetOutfitList(OutfitType.Gorila);
        MissionManager.Instance.MissionSkip(0);
        // Mission progress is saved explicitly before quitting.
        MissionManager.Instance.SaveProperty();
        int coins = UserManager.Instance.GetCoin;
        // Spending one coin more than the balance is refused and leaves the coins unchanged.
        Assert.False(UserManager.Instance.ChangeCoin(-coins - 1));
        Application.Quit();

        StartToMenu();
        Assert.Equal(coins, UserManager.Instance.GetCoin);
        Assert.Equal(best, UserManager.Instance.GetBestScore);
        Assert.Contains(9, UserManager.Instance.GetItemList);
        // After the restart, index 8 of the item probabilities must be 0.5. The stamina level must
        // be 2, the gorilla outfit owned, mission 0 clear and the boss tutorial marked cleared.
        Assert.Equal(0.5f, UserManager.Instance.GetItemProbList[8]);
        Assert.Equal(2, UserManager.Instance.StaminaLevel);
        Assert.True(CostumeManager.Instance.GetOutfitlList[(int)OutfitType.Gorila]);
        Assert.True(MissionManager.Instance.IsMissionClear(0));
        Assert.Contains(TutorialState.kBoss, UserManager.Instance.ClearedTutorialPhase);
    }
}
