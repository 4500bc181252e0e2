/*
 * Plays a run up to its first boss and checks the fight. It checks that a hit takes off the attack
 * damage, that both attack kinds can be dodged by input, that an undodged attack costs time, that
 * a beaten boss pays out and moves the run to the next stage, and that a winning boss ends the run
 * unless it is continued. ReachBoss brings each test to an idle boss. Punch rewrites boss model
 * 0's punch weights in the loaded data before an attack to pick which attack the test meets. Pixel
 * and SwipeAcross turn world positions into the screen coordinates that GameHost gestures take.
 */
using UnityEngine;
using Xunit;

public class BossTests : Play
{
    /// <summary>A run that has reached its first boss (model 0), idle and ready to be hit.</summary>
    static Boss ReachBoss(GameWorld world)
    {
        // The count is set one below the stage 1 threshold, so the single slice on the next line
        // reaches it. For a threshold of 10 the count becomes 9, and the slice makes 10.
        world.SetFishCount = DataManager.Instance.gameStageDataStorage.GetStageData(1).bossSpawnFishCount - 1;
        SliceFish(SpawnType.kRed);
        Assert.True(GameManager.Instance.IsBossBattle());
        Boss boss = GameManager.Instance.GetCurrentBoss();
        Until(() => boss.StateController.CurrentState == BossState.kIdle);
        return boss;
    }

    /// <summary>
    /// Projects the world position through the main camera, because GameHost gestures work in
    /// screen pixels.
    /// </summary>
    static Vector3 Pixel(Transform t)
    {
        return Camera.main.WorldToScreenPoint(t.position);
    }

    static void SwipeAcross(Transform t)
    {
        Vector3 p = Pixel(t);
        // Starts 150 pixels left of the point and ends 150 pixels right of it, so the 300-pixel
        // horizontal swipe crosses the point at its middle.
        GameHost.Swipe(p.x - 150, p.y, p.x + 150, p.y);
    }

    static void Punch(params int[] weights)
    {
        // Writes the weights into boss model 0's data. The tests put 1000 on one entry and 0 on
        // the rest: the first entry for the one-hand grab and the third for the two-hand taps.
        DataManager.Instance.bossDataStorage.GetBossData(0).punch = weights;
    }

    [Fact]
    public void BossIsHitAndBothAttacksAreDodged()
    {
        GameWorld world = StartRun();
        Boss boss = ReachBoss(world);
        float hp = boss.GetBossHP;
        float time = world.GetTime;

        SwipeAcross(boss.GetHitObj.transform.GetChild(0));
        // The HP must drop by exactly AttackDamage, compared to 3 decimal places.
        Assert.Equal(hp - GameStatManager.Instance.AttackDamage, boss.GetBossHP, 3);

        // one hand: grab the ball and drag it to the goal side
        Punch(1000, 0, 0);
        Ball ball = world.character.GetBall;
        Until(() => ball.IsAct());
        Vector3 from = Pixel(ball.transform);
        // The goal mirrors the ball's x across the world origin at the same height. A ball at x =
        // 2 gives a goal at x = -2, so the drag carries it to the other side.
        Vector3 goal = Camera.main.WorldToScreenPoint(new Vector3(-ball.transform.position.x, ball.transform.position.y, 0));
        GameHost.Swipe(from.x, from.y, goal.x, goal.y);
        Until(() => boss.StateController.CurrentState == BossState.kAttackMiss);

        // two hands: tap the numbered points in order
        Punch(0, 0, 1000);
        Until(() => boss.StateController.CurrentState == BossState.kReady);
        Point point = world.character.GetPoint;
        Until(() => point.IsAct());
        int count = DataManager.Instance.bossDataStorage.GetPointCount(0);
        // Taps the points in list order, as many as boss model 0's data gives.
        for (int i = 0; i < count; i++)
        {
            Vector3 p = Pixel(point.PointList[i].PointSriteRenderer.transform);
            GameHost.Tap(p.x, p.y);
        }
        Until(() => boss.StateController.CurrentState == BossState.kAttackMiss);
        // Two dodged attacks leave the time unchanged.
        Assert.Equal(time, world.GetTime);

        // no dodge: the hit costs time
        Until(() => boss.StateController.CurrentState == BossState.kAttack);
        // With no input for this attack, the time drops by the boss's AttackPower.
        Assert.Equal(time - boss.AttackPower, world.GetTime, 3);
    }

    [Fact]
    public void ABeatenBossGivesItsBonusesAndTheNextStageBegins()
    {
        GameWorld world = StartRun();
        // With 1 HP, the single swipe below beats the boss.
        DataManager.Instance.bossDataStorage.GetBossData(0).bossHP = 1;
        Boss boss = ReachBoss(world);
        int score = world.GetScore;

        // a slow win, past the boss's base time, earns one star
        Frames(DataManager.Instance.bossDataStorage.GetBossData(0).bossBaseTime);
        Until(() => boss.StateController.CurrentState == BossState.kIdle);
        SwipeAcross(boss.GetHitObj.transform.GetChild(0));
        Until(() => world.character.StateController.CurrentState == CharacterState.kWin);
        Assert.True(world.GetScore > score);
        Assert.Equal(1, world.GetBossCount);
        Assert.Equal(1, world.CurrentbossStarValue);

        Until(() => !GameManager.Instance.IsBossBattle());
        // Beating the boss moves to stage 2 with boss model 1, and any of the five ordinary fish
        // spawning shows play has resumed.
        Assert.Equal(2, GameManager.Instance.CurrrentStage);
        Assert.Equal(1, GameManager.Instance.BossModelId);
        Until(() => world.IsSpawnTypeExists(SpawnType.kRed) || world.IsSpawnTypeExists(SpawnType.kPurple)
            || world.IsSpawnTypeExists(SpawnType.kBlue) || world.IsSpawnTypeExists(SpawnType.kYellow) || world.IsSpawnTypeExists(SpawnType.kGreen));

        // after the win the run still ends when the time runs out
        world.SetGameTime(0.5f);
        Until(() => UIManager.Instance.uiPopUpContinue.gameObject.activeSelf, 20);
    }

    [Fact]
    public void ABossThatWinsEndsTheRunUnlessItIsContinued()
    {
        GameWorld world = StartRun();
        Boss boss = ReachBoss(world);
        // Leaves half a second of time and forces the one-hand attack. With no dodge input, the
        // boss wins.
        world.SetGameTime(0.5f);
        Punch(1000, 0, 0);

        Until(() => boss.StateController.CurrentState == BossState.kWin, 20);
        Until(() => UIManager.Instance.uiPopUpContinue.gameObject.activeSelf);
        Assert.Equal(DeadType.kBoss, world.character.GetDeadType);

        // a continue goes on with the same boss and the bear still there
        UIManager.Instance.UiSorryMessage.OnClickOk();
        // After the continue the same Boss object comes back to idle, and the character is still
        // active.
        UIManager.Instance.uiPopUpContinue.OnClickContinueCoins();
        Until(() => world.IsGaming && boss.StateController.CurrentState == BossState.kIdle);
        Assert.True(world.character.gameObject.activeInHierarchy);
        Assert.True(GameManager.Instance.IsBossBattle());
    }
}
