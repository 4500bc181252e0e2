using UnityEngine;
using Xunit;

public class TutorialTests : Play
{
    /// <summary>
    /// World position to screen pixels, the units GameHost taps and swipes use.
    /// </summary>
    static Vector3 Pixel(Transform t)
    {
        return Camera.main.WorldToScreenPoint(t.position);
    }

    [Fact]
    public void FirstRunTeachesSlicingThenTheBossAndTheOptionsBringThemBack()
    {
        UIManager ui = StartToMenu();
        UserBossManager.Instance.SetCurrentUserBoss(EditBossType.Sexy); // a friend bear saved: it is the first boss
        ui.uiMenu.OnClickStart();
        Until(() => ui.UiReady.gameObject.activeSelf);
        ui.UiReady.OnClickStart();
        ui.UiBoost.OnClickStart();

        // slicing: one salmon is held in the air until it is cut
        TutorialSlice slice = (TutorialSlice)TutorialManager.Instance.TutorialStage[TutorialState.kSlice];
        Until(() => slice.GetFishObjectHold);
        GameWorld world = GameManager.Instance.gameWorld;
        EnemyBase fish = (Salmon)Object.FindObjectOfType(typeof(Salmon));
        Vector3 f = Pixel(fish.transform);
        // A 300 pixel horizontal cut through the fish's screen position, 150 on each side.
        GameHost.Swipe(f.x - 150, f.y, f.x + 150, f.y);
        Until(() => UserManager.Instance.ClearedTutorialPhase.Contains(TutorialState.kSlice));
        Assert.False(TutorialManager.Instance.IsOnTutorial());

        // the boss: dodge one hand with the ball, two hands on the points 6 then 2, then hit it
        world.SetFishCount = DataManager.Instance.gameStageDataStorage.GetStageData(1).bossSpawnFishCount - 1;
        SliceFish(SpawnType.kRed);
        Assert.Equal(TutorialState.kBoss, TutorialManager.Instance.CurrentTutorialState);
        Assert.True(GameManager.Instance.IsCurrentUserBoss);

        // a stop in the boss tutorial hides its guides; the next game spawns fish, and its boss brings the tutorial back
        Until(() => TutorialManager.Instance.BossOneHand.activeSelf);
        ui.uiGame.OnClickPause();
        ui.uiPopUpPause.OnClickStop();
        Assert.False(TutorialManager.Instance.GuideFinger.activeSelf);
        ui.UiReady.OnClickStart();
        ui.UiBoost.OnClickStart();
        // A salmon on screen shows the new game is running before the fish count is forced again.
        Until(() => Object.FindObjectOfType(typeof(Salmon)) != null);
        world.SetFishCount = DataManager.Instance.gameStageDataStorage.GetStageData(1).bossSpawnFishCount - 1;
        SliceFish(SpawnType.kRed);
        Assert.Equal(TutorialState.kBoss, TutorialManager.Instance.CurrentTutorialState);
        TutorialBoss tutorial = (TutorialBoss)TutorialManager.Instance.TutorialStage[TutorialState.kBoss];
        Ball ball = world.character.GetBall;
        // The swipe is sent only once the ball is active and the input system is live.
        Until(() => ball.IsAct() && world.GetInputSystem.gameObject.activeSelf);
        Vector3 from = Pixel(ball.transform);
        // Mirrors the ball across x = 0 on the z = 0 plane, so the swipe carries it to the other
        // side: a ball at x = 2 goes to x = -2.
        Vector3 goal = Camera.main.WorldToScreenPoint(new Vector3(-ball.transform.position.x, ball.transform.position.y, 0));
        GameHost.Swipe(from.x, from.y, goal.x, goal.y);

        Point point = world.character.GetPoint;
        Until(() => tutorial.GetTutorialBossState == TutorialBossState.kTryTwoHandsAttackAvoide && point.IsAct() && world.GetInputSystem.gameObject.activeSelf);
        foreach (int i in new[] { 6, 2 })
        {
            Vector3 p = Pixel(point.PointList[i].PointSriteRenderer.transform);
            GameHost.Tap(p.x, p.y);
        }

        Boss boss = world.GetBoss;
        Until(() => tutorial.GetTutorialBossState == TutorialBossState.kTryAttack && boss.StateController.CurrentState == BossState.kIdle);
        // Child 0 of the boss hit object is the swipe target.
        Vector3 b = Pixel(boss.GetHitObj.transform.GetChild(0));
        GameHost.Swipe(b.x - 150, b.y, b.x + 150, b.y);
        Frames(1.5f); // the friend bear outlasts one hit: a second once the guide lets go
        Until(() => world.GetInputSystem.gameObject.activeSelf && boss.StateController.CurrentState == BossState.kIdle);
        GameHost.Swipe(b.x - 150, b.y, b.x + 150, b.y);
        Until(() => UserManager.Instance.ClearedTutorialPhase.Contains(TutorialState.kBoss));

        // the next run has none, until the options reset them
        ui.uiGame.OnClickPause();
        ui.uiPopUpPause.OnClickReStart();
        Assert.False(TutorialManager.Instance.IsOnTutorial());

        ui.uiGame.OnClickPause();
        ui.uiPopUpPause.OnClickStop();
        ui.UiOption.OnClickResetTutorial();
        Assert.Empty(UserManager.Instance.ClearedTutorialPhase);
        ui.UiReady.OnClickStart();
        ui.UiBoost.OnClickStart();
        Assert.Equal(TutorialState.kSlice, TutorialManager.Instance.CurrentTutorialState);
    }
}
