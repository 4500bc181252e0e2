/*
 * Runs one game session from start to result. StartGame resets the per-game flags, goes back to
 * stage 1, sets the fish target for the boss and opens the game screens. Update then counts down a
 * timer each frame and spawns fish waves. The game world calls IsStageClear with its fish count,
 * StartBossStage stops the waves and spawns the boss, and ClearBoss moves to the next stage and
 * lets waves spawn again. StopGame and FinishGame both go through stopPlaying, and FinishGame then
 * works out the score and coins, records them and opens the result screen.
 */
using System.Collections.Generic;
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

/// <summary>
/// 한 판의 흐름: 시작, 일시정지, 이어하기, 스테이지와 보스전, 물고기 웨이브, 결과
/// </summary>
public class GameManager : TMonoSingleton<GameManager>
{
    public const string kLeaderBoardId = "BestScore";
    /// <summary>
    /// The number of built-in boss models that getBossModelId cycles through.
    /// </summary>
    const int m_kBossModelCount = 5;

    GameWorld m_gameWorld;
    BackGroundController m_bgController;

    int m_gamePlayCount;
    int m_currentStage;
    int m_bossModelId;
    int m_stageStartFishCount;
    int m_stageFishCount;

    bool m_isPlaying;
    bool m_isPause;
    bool m_isBossBattle;
    bool m_isContinued;
    bool m_isClearUserBoss;

    /// <summary>
    /// Set by StopSpawn, which stopPlaying and StartBossStage both call, and cleared by StartGame
    /// and RestartSpawn; CheckRespawn reports it.
    /// </summary>
    bool m_isSpawnStopped;
    float m_spawnTimer;
    SpawnProcess m_spawnProcess;

    public GameWorld gameWorld { get { return m_gameWorld; } }
    public BackGroundController BgController { get { return m_bgController; } }
    public bool IsGaming { get { return m_gameWorld.IsGaming; } }
    public int CurrrentStage { get { return m_currentStage; } }
    public int BossModelId { get { return m_bossModelId; } }
    public bool Continued { get { return m_isContinued; } }
    public bool IsClearUserBoss { get { return m_isClearUserBoss; } }
    public int GamePlayCount { get { return m_gamePlayCount; } }

    public bool IsCurrentUserBoss
    {
        get { return DataManager.Instance.BossModelDataStorage.BossModelDataPack[m_bossModelId].Model == UserBossManager.kBossLogicDataId; }
    }

    public override void Initialize()
    {
        m_gameWorld = GameObject.Find("GameWorld").GetComponent<GameWorld>();
        m_bgController = GameObject.Find("NewBackground").GetComponent<BackGroundController>();
        m_currentStage = 1;
        // Choosing the stage-1 boss here means BossModelId and IsCurrentUserBoss have a valid id
        // before the first game starts.
        m_bossModelId = getBossModelId(m_currentStage);
    }

    #region Game
    public void StartGame()
    {
        m_isContinued = false;
        m_isClearUserBoss = false;
        m_isBossBattle = false;
        m_isSpawnStopped = false;
        m_currentStage = 1;
        m_bossModelId = getBossModelId(m_currentStage);
        m_gamePlayCount++;

        m_gameWorld.StartGame();
        // This must come after m_currentStage is set to 1, because setStageFishCount reads the
        // stage data for the current stage.
        setStageFishCount(0);

        UIManager.Instance.uiGame.Open();
        UIManager.Instance.uiStandy.Open();

        // A zero timer makes the first wave spawn on the first Update that gets past its guards.
        m_spawnTimer = 0;
        m_isPlaying = true;
    }

    public void Pause()
    {
        m_gameWorld.Puase();
        m_isPause = true;
    }

    public void Resume()
    {
        m_gameWorld.Resume();
        m_isPause = false;
    }

    public void Continue()
    {
        m_isContinued = true;
        m_gameWorld.Continue();
    }

    /// <summary>
    /// 게임을 그만두고 준비 화면으로 돌아간다
    /// </summary>
    public void StopGame()
    {
        stopPlaying();
        m_gameWorld.StopGame();
    }

    public void ReStartGame()
    {
        // StopGame runs first so that stopPlaying clears buffs, the tutorial and spawning before
        // the new game starts.
        StopGame();
        StartGame();
    }

    /// <summary>
    /// 판이 끝났다: 최고 점수, 업적, 코인, 미션, 게임 서비스를 갱신하고 결과 화면을 연다
    /// </summary>
    public void FinishGame()
    {
        // stopPlaying clears m_isPlaying, so a second call, or a call after StopGame, returns here
        // without paying out twice.
        if (!m_isPlaying)
            return;

        stopPlaying();
        m_gameWorld.EndGame();

        // ScoreBonus is used as the whole multiplier, while CoinBonus below is added to 1. For
        // example, rate 1.0 plus a score boost of 0.2 gives 1.2, so a score of 1000 becomes 1200;
        // BonusGold 50 with CoinBonus 0.1 gives 55. The casts drop any fraction.
        float scoreRate = GameStatManager.Instance.ScoreBonus;
        if (BoostManager.Instance.BoostUse(BoostType.kScore))
            scoreRate += DataManager.Instance.gameDataStorage.GetGameData(1).scoreUpValue;
        int score = (int)(m_gameWorld.GetScore * scoreRate);
        int coin = (int)(m_gameWorld.BonusGold * (1f + GameStatManager.Instance.CoinBonus));

        // The test is strictly greater, so matching the best score does not count as a new record.
        bool isNewBest = score > UserManager.Instance.GetBestScore;
        if (isNewBest)
            UserManager.Instance.SetBestScore(score);
        UserManager.Instance.ChangeCoin(coin);

        foreach (KeyValuePair<AchievementType, int> pair in m_gameWorld.SpecialFishCountDict)
        {
            // Zero counts are skipped, so only real progress reaches the user's list and the game
            // service.
            if (pair.Value <= 0)
                continue;
            UserManager.Instance.UpdateAchievementList(pair.Key, pair.Value);
            DRABEROGameServiceManager.Instance.IncrementAchievement(pair.Key.ToString(), pair.Value);
        }
        // The leaderboard is sent the stored best score, not this game's score.
        DRABEROGameServiceManager.Instance.ReportScoreLeaderBoard(kLeaderBoardId, UserManager.Instance.GetBestScore);

        UIResult uiResult = UIManager.Instance.uiResult;
        uiResult.Open();
        uiResult.SetBest(UserManager.Instance.GetBestScore);
        uiResult.SetRenew(isNewBest);
        uiResult.SetValueAni(score, m_gameWorld.GetFishCount, m_gameWorld.GetBossCount, coin);

        if (MissionManager.Instance.CheckClearChange())
            UIManager.Instance.UIPopUpMissionResult.Open();
    }

    /// <summary>
    /// 게임 서비스 로그인 후 최고 점수를 보낸다 (업적의 목표는 알 수 없어 잠금 해제는 하지 않는다)
    /// </summary>
    public void UpdateGameService()
    {
        DRABEROGameServiceManager.Instance.ReportScoreLeaderBoard(kLeaderBoardId, UserManager.Instance.GetBestScore);
    }

    void stopPlaying()
    {
        m_isPlaying = false;
        m_isBossBattle = false;
        StopSpawn();
        BuffManager.Instance.RemoveBuffAll();
        TutorialManager.Instance.Reset();
        SoundManager.Instance.StopSound(SoundType.kFxBombBurning);
    }
    #endregion Game

    #region Stage
    /// <summary>
    /// 이번 스테이지의 물고기를 다 잡았으면 보스가 나온다. 보스 게이지도 갱신한다
    /// </summary>
    public bool IsStageClear(int fishCount)
    {
        // For example, start 20, target 50 and fishCount 35 give 15 / 30 = 0.5. Clamp01 keeps the
        // bar full once the count passes the target.
        float gauge = (float)(fishCount - m_stageStartFishCount) / (m_stageFishCount - m_stageStartFishCount);
        UIManager.Instance.uiGame.GetUIBossBar.UpdateBossBar(Mathf.Clamp01(gauge));

        // The test is greater-or-equal, so a count that jumps past the target still starts the
        // boss.
        return fishCount >= m_stageFishCount;
    }

    public void StartBossStage()
    {
        StopSpawn();
        m_gameWorld.SetBossBonusValue(m_bossModelId);
        m_gameWorld.SetInitCurrentBossGold();
        m_gameWorld.SetBossTime(0);
        m_gameWorld.SpawnBoss(m_bossModelId);
        m_isBossBattle = true;
    }

    /// <summary>
    /// 보스를 이긴 뒤 다음 스테이지의 물고기 웨이브로 돌아간다
    /// </summary>
    public void ClearBoss()
    {
        m_gameWorld.ClearBoss();
        m_isBossBattle = false;
        // The stage has to go up first, because getBossModelId and setStageFishCount both read the
        // new stage.
        m_currentStage++;
        m_bossModelId = getBossModelId(m_currentStage);
        // The next target is counted from the current fish total, so the boss bar starts empty
        // again.
        setStageFishCount(m_gameWorld.GetFishCount);
        RestartSpawn();
    }

    public bool IsBossBattle()
    {
        return m_isBossBattle;
    }

    public int GetBossID()
    {
        return m_bossModelId;
    }

    public Boss GetCurrentBoss()
    {
        return m_isBossBattle ? m_gameWorld.GetCurrentBoss() : null;
    }

    public void setClearBoss()
    {
        m_isClearUserBoss = true;
    }

    /// <summary>
    /// 만든 보스가 있으면 첫 스테이지에 나오고, 그 다음부터 보스 0~4 가 차례로 나온다
    /// </summary>
    int getBossModelId(int stage)
    {
        // With no user boss, stage 1 gives 0 and stage 6 gives 0 again. With a user boss, stage 1
        // gives kBossLogicDataId, stage 2 gives 0 and stage 7 gives 0.
        if (UserBossManager.Instance.CurrentUserBossType == EditBossType.None)
            return (stage - 1) % m_kBossModelCount;
        if (stage == 1)
            return UserBossManager.kBossLogicDataId;
        return (stage - 2) % m_kBossModelCount;
    }

    void setStageFishCount(int startFishCount)
    {
        int bossSpawnFishCount = DataManager.Instance.gameStageDataStorage.GetStageData(m_currentStage).bossSpawnFishCount;
        m_stageStartFishCount = startFishCount;
        // For example, bossSpawnFishCount 30 with BossGaugeBonus 0.25 gives ceil(30 / 1.25) = 24,
        // so a start of 40 makes the target 64.
        m_stageFishCount = startFishCount + Mathf.CeilToInt(bossSpawnFishCount / (1f + GameStatManager.Instance.BossGaugeBonus));
        m_gameWorld.setNextBossSpawnFishCount(m_stageFishCount);
    }
    #endregion Stage

    #region Spawn
    public LevelData GetCurrentLevelData()
    {
        return DataManager.Instance.levelDataStorage.GetLevelData(m_currentStage);
    }

    public void StopSpawn()
    {
        m_isSpawnStopped = true;
        // m_spawnProcess stays null until the first wave, so StopSpawn can be called before any
        // wave has spawned.
        if (m_spawnProcess != null)
            m_spawnProcess.Stop();
    }

    public void RestartSpawn()
    {
        m_isSpawnStopped = false;
    }

    /// <summary>
    /// 이어하기 때 물고기 웨이브를 다시 시작해야 하는지
    /// </summary>
    public bool CheckRespawn()
    {
        return m_isSpawnStopped;
    }

    void Update()
    {
        // Waves spawn only during normal play, not while paused, during a boss fight, after
        // StopSpawn, once the character is dead, or during the tutorial.
        if (!m_isPlaying || m_isPause || m_isBossBattle || m_isSpawnStopped || !m_gameWorld.IsGaming
            || m_gameWorld.character.GetDeadType != DeadType.kInvalid || TutorialManager.Instance.IsOnTutorial())
            return;

        // When the timer runs out it is reset to the full interval, so any time past zero is not
        // carried into the next countdown.
        m_spawnTimer -= Time.deltaTime;
        if (m_spawnTimer > 0)
            return;

        LevelData levelData = GetCurrentLevelData();
        m_spawnTimer = levelData.continousInterval;
        spawnWave(levelData);
    }

    /// <summary>
    /// 한 웨이브: 같은 색 연어 여러 마리 (한꺼번에 또는 차례로), 가끔 특수 물고기, 폭탄, 병
    /// </summary>
    void spawnWave(LevelData levelData)
    {
        // The int Random.Range leaves out its upper bound, so the +1 makes kGreen possible: ids 0
        // to 4.
        SpawnType salmonType = (SpawnType)Random.Range((int)SpawnType.kRed, (int)SpawnType.kGreen + 1);
        int count = Random.Range(levelData.quantityMin, levelData.quantityMax + 1);
        // The lambda captures one color, so every salmon in this wave is the same color.
        System.Action spawnSalmon = () => m_gameWorld.Spawn(salmonType);

        // Range(0, 100) gives 0 to 99, so a probability of 30 passes 30 times out of 100.
        if (Random.Range(0, 100) < levelData.continuousProb)
            m_spawnProcess = new SpawnContinuousProcess(spawnSalmon, () => { }, count, levelData.continuousSpawnInterval);
        else
            m_spawnProcess = new SpawnDirectProcess(spawnSalmon, () => { }, count);
        // The newest process is kept so that StopSpawn can stop it.
        m_spawnProcess.Start();

        if (Random.Range(0, 100) < levelData.specialProb)
        {
            List<SpawnType> specialList = SpawnHelper.GetSpeicalTypeList();
            // Special types already on screen are removed, and so is the type for each buff that
            // is active.
            specialList.RemoveAll(x => m_gameWorld.IsSpawnTypeExists(x));
            foreach (BuffType buff in BuffManager.Instance.GetCurrentActiveBuff())
                specialList.Remove(BuffHelper.BuffTypeToSpawnType(buff));

            if (specialList.Count > 0)
                m_gameWorld.Spawn(RandomUtil<SpawnType>.GenerateProbResult(specialList));
        }

        // A bomb, and below a bottle, spawns only when none of that type is already in the world.
        if (Random.Range(0, 100) < levelData.bombProb && !m_gameWorld.IsSpawnTypeExists(SpawnType.kBomb))
            m_gameWorld.Spawn(SpawnType.kBomb);

        if (Random.Range(0, 100) < levelData.bottleProb && !m_gameWorld.IsSpawnTypeExists(SpawnType.kBottle))
            m_gameWorld.Spawn(SpawnType.kBottle);
    }
    #endregion Spawn
}
