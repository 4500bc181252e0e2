/*
 * Drives the game through its menus and runs and checks what each action changes: coins, levels,
 * score, time, buffs, popups, sound and time scale. Each test starts from StartToMenu or StartRun.
 * It acts through UI click handlers, GameHost gestures or direct GameWorld setters, then asserts
 * on the singletons. Several checks wait for a popup or state with Until, because the change only
 * appears after frames have passed.
 */
using PelbeLor;
using PelbeLor.Library.Unity;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
    [Fact]
    public void MenuStartPlaysTheTitleThenOpensTheReadyScreen()
    {
        UIManager ui = StartToMenu();
        ui.uiMenu.OnClickStart();
        // The title effect shows at once on Start, and the ready screen opens only later.
        Assert.True(GameObject.Find("UIEffect").transform.FindChild("Title").gameObject.activeSelf);
        Until(() => ui.UiReady.gameObject.activeSelf);
        Assert.False(ui.uiMenu.gameObject.activeSelf);

        ui.UiReady.OnClickBack();
        Assert.True(ui.uiMenu.gameObject.activeSelf);
        Until(() => ui.uiMenu.transform.FindChild("Center").gameObject.activeSelf);
    }

    [Fact]
    public void UpgradesAndBoostsCostCoinsAndTooFewOpenTheStore()
    {
        UIManager ui = StartToMenu();
        ui.UiSorryMessage.OnClickOk();
        ui.uiMenu.OnClickStart();
        Until(() => ui.UiReady.gameObject.activeSelf);
        ui.UiReady.OnClickStart();

        ui.UiBoost.OnClickScore();
        // From the 3000 coins seen after the apology in ServiceTests, 2900 left means the level 2
        // score upgrade cost 100; the score bonus becomes 1.05.
        Assert.Equal(2900, UserManager.Instance.GetCoin);
        Assert.Equal(2, UserManager.Instance.ScoreBonusLevel);
        Assert.Equal(1.05f, GameStatManager.Instance.ScoreBonus, 3);

        // 2900 − 2850 leaves 50, too few for stamina. The level stays 1 and the purchase popup
        // opens instead.
        UserManager.Instance.ChangeCoin(-2850);
        ui.UiBoost.OnClickStamina();
        Assert.Equal(1, UserManager.Instance.StaminaLevel);
        Assert.True(ui.UiPurchase.gameObject.activeSelf);
        ui.UiPurchase.Close();

        // 50 + 450 = 500. Toggling the shield and starting leaves 200, so the shield costs 300 and
        // the score boost is not used.
        UserManager.Instance.ChangeCoin(450);
        GameHost.Click("PopUp UI/UIBoost/BackPanel/BoostPanel/ShieldSet/Toggle", "OnPointerClick", null);
        ui.UiBoost.OnClickStart();
        Assert.Equal(200, UserManager.Instance.GetCoin);
        Assert.True(BoostManager.Instance.GetBoostUse(BoostType.kShield));
        Assert.False(BoostManager.Instance.GetBoostUse(BoostType.kScore));
        Until(() => ui.uiGame.gameObject.activeSelf);
    }

    [Fact]
    public void SwipingAFishScoresAndTimeOverEndsInTheContinueOffer()
    {
        GameWorld world = StartRun();
        float time = world.GetTime;

        SliceFish(SpawnType.kRed);
        // The first slice is a perfect cut. It counts one fish, one perfect mission, one
        // consecutive perfect and at least the salmon perfect score.
        Assert.Equal(1, world.GetFishCount);
        Assert.Equal(1, world.MissionCountDict[MissionType.kPerfect]);
        Assert.True(world.GetScore >= DataManager.Instance.gameDataStorage.GetGameData(1).SalmonPerfectScore);
        Assert.Equal(1, world.SpecialFishCountDict[AchievementType.kConsecutivePerfect]);
        // a cut off the middle is a normal one (other fish on the swipe may be cut too): only perfect cuts count as perfect
        Assert.True(SliceFish(SpawnType.kRed, 45).GetSlached());
        // After the off-centre slice, the fish count passes the perfect count, and the consecutive
        // tally still equals the perfect count.
        Assert.True(world.GetFishCount > world.MissionCountDict[MissionType.kPerfect]);
        Assert.Equal(world.MissionCountDict[MissionType.kPerfect], world.SpecialFishCountDict[AchievementType.kConsecutivePerfect]);
        Frames(1f);
        Assert.True(world.GetTime < time);

        // With 0.1 seconds left, time runs out and the continue offer appears with the run
        // stopped.
        world.SetGameTime(0.1f);
        Until(() => UIManager.Instance.uiPopUpContinue.gameObject.activeSelf);
        Assert.False(world.IsGaming);
    }

    [Fact]
    public void SpecialFishGiveTheirBuffs()
    {
        GameWorld world = StartRun();

        SliceFish(SpawnType.kFever);
        Assert.True(world.GetFishEffectTimer.IsSpecial(EffectState.kFever));
        // During fever, CheckRespawn must report true.
        Assert.True(GameManager.Instance.CheckRespawn());
        SliceFish(SpawnType.kDouble);
        Assert.True(BuffManager.Instance.isBuffExist(BuffType.kDouble));
        SliceFish(SpawnType.kSlow);
        Assert.True(world.GetisSlow());
        Until(() => !world.GetisSlow());
    }

    [Fact]
    public void EelAddsTimeAndBottleTakesItAndBreaksTheCombo()
    {
        GameWorld world = StartRun();
        // Setting 20 seconds gives known values for measuring the eel's gain and the bottle's
        // loss. The bottle must take more than 1 second and reset the combo to 0.
        world.SetGameTime(20f);

        SliceFish(SpawnType.kTime);
        Assert.True(world.GetTime > 20f);
        float time = world.GetTime;
        SliceFish(SpawnType.kBottle);
        Assert.True(world.GetTime < time - 1f);
        Assert.Equal(0, world.GetInputSystem.GetComboCnt);
    }

    [Fact]
    public void BombEndsTheRunUnlessAShieldDeflectsIt()
    {
        GameWorld world = StartRun();
        world.Spawn(SpawnType.kBomb);
        // The first bomb is left to go away unsliced before the shield is switched on.
        Until(() => !world.IsSpawnTypeExists(SpawnType.kBomb));
        BoostManager.Instance.SetBoostUse(BoostType.kShield, true);

        SliceFish(SpawnType.kBomb);
        // The shield is used up by the bomb. After 2 seconds the run is still on and the shield
        // effect object is gone.
        Assert.False(BoostManager.Instance.GetBoostUse(BoostType.kShield));
        Frames(2f);
        Assert.True(world.IsGaming);
        Assert.Null(GameHost.Existing("Main UI/UIEffect/ShieldEffect"));

        SliceFish(SpawnType.kBomb);
        // The wait lets a toss sound started before the explosion finish. From then until the
        // continue offer, no toss may play.
        Frames(1f); // a toss from before the explosion has sounded out: none is thrown until the continue
        Until(() => { Assert.Null(Playing(SoundType.kFxFishToss)); return UIManager.Instance.uiPopUpContinue.gameObject.activeSelf; });
        UIManager.Instance.uiPopUpContinue.OnClickContinueCoins();
        Until(() => Playing(SoundType.kFxFishToss) != null);
    }

    [Fact]
    public void ContinueWithCoinsPlaysOnAndALapsedOfferEndsTheRun()
    {
        GameWorld world = StartRun();
        world.SetGameTime(0.1f);
        Until(() => UIManager.Instance.uiPopUpContinue.gameObject.activeSelf);

        UIManager.Instance.uiPopUpContinue.OnClickContinueCoins();
        Until(() => world.IsGaming);
        // The coin continue leaves 2700, sets Continued and refills more than 5 seconds.
        Assert.Equal(2700, UserManager.Instance.GetCoin);
        Assert.True(GameManager.Instance.Continued);
        Assert.True(world.GetTime > 5f);

        world.SetGameTime(0.1f);
        // A second time-out goes straight to the result, with no second offer.
        Until(() => UIManager.Instance.uiResult.gameObject.activeSelf);
    }

    [Fact]
    public void TheContinueCountdownRunsOutToTheResult()
    {
        GameWorld world = StartRun();
        world.SetGameTime(0.1f);
        Until(() => UIManager.Instance.uiPopUpContinue.gameObject.activeSelf);
        // Time is frozen while the offer is open and runs again once the countdown reaches the
        // result.
        Assert.Equal(0f, Time.timeScale);

        Until(() => UIManager.Instance.uiResult.gameObject.activeSelf);
        Assert.False(UIManager.Instance.uiPopUpContinue.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ResultSavesANewBestAndTheRunsCoinsThenGoesToTheReadyScreen()
    {
        GameWorld world = StartRun();
        SliceFish(SpawnType.kRed);
        // The 40 bonus gold is added to the coins when the run finishes.
        world.addBonusGold(40);
        int coins = UserManager.Instance.GetCoin;
        GameManager.Instance.FinishGame();

        UIResult result = UIManager.Instance.uiResult;
        Assert.True(result.gameObject.activeSelf);
        Assert.Equal(world.GetScore, UserManager.Instance.GetBestScore);
        Assert.Equal(coins + 40, UserManager.Instance.GetCoin);
        Assert.True(result.transform.FindChild("Renew").gameObject.activeSelf);
        // Waits until the score label shows the final score.
        Until(() => result.transform.FindChild("LbScore").GetComponent<UnityEngine.UI.Text>().text == world.GetScore.ToString());

        result.OnClickFreeCoin(true);
        // The free coin claim adds the game data's daily coin amount on top.
        Assert.Equal(coins + 40 + DataManager.Instance.gameDataStorage.GetGameData(1).dailyCoin, UserManager.Instance.GetCoin);

        result.OnClickGoToMain();
        Assert.True(UIManager.Instance.UiReady.gameObject.activeSelf);
        Assert.False(result.gameObject.activeSelf);
    }

    [Fact]
    public void PauseOpensFromTheButtonTheBackKeyAndTheAppPausing()
    {
        GameWorld world = StartRun();
        UIPopUpPause pause = UIManager.Instance.uiPopUpPause;

        UIManager.Instance.uiGame.OnClickPause();
        Assert.True(pause.gameObject.activeSelf);
        float time = world.GetTime;
        Frames(1f);
        // The game time does not move while paused, and it falls again after resuming.
        Assert.Equal(time, world.GetTime);
        pause.OnClickResume();
        Frames(1f);
        Assert.True(world.GetTime < time);

        // The Escape key opens pause after one frame, and so does an application pause broadcast.
        Input.PressKey(KeyCode.Escape);
        GameHost.Frame();
        Assert.True(pause.gameObject.activeSelf);
        pause.OnClickResume();

        PlayerLoop.Broadcast("OnApplicationPause", true);
        Assert.True(pause.gameObject.activeSelf);
        int plays = GameManager.Instance.GamePlayCount;
        pause.OnClickReStart();
        // Restarting from pause counts one more game play.
        Assert.Equal(plays + 1, GameManager.Instance.GamePlayCount);
        Until(() => world.IsGaming);

        world.Spawn(SpawnType.kBomb);
        Assert.NotNull(Playing(SoundType.kFxBombBurning));
        UIManager.Instance.uiGame.OnClickPause();
        pause.OnClickStop();
        Assert.True(UIManager.Instance.UiReady.gameObject.activeSelf);
        Assert.False(world.gameObject.activeSelf);
        // Stopping from pause goes to the ready screen, hides the world and silences the burning
        // bomb.
        Assert.Null(Playing(SoundType.kFxBombBurning));
    }
}
