/*
 * Runs one play session. Initialize wires up the child components. Load queues resource loading
 * and instantiation, and onLoaded then finds the spawned Spawner and effect box. StartGame resets
 * the counters and the countdown but leaves the session paused until Resume or Continue. Update
 * runs the countdown each frame, or counts boss time up during a boss battle, and sends the
 * character to a lose state when time runs out. Other objects report progress through AddScore,
 * IncreaseFishCount, AddTime and the gold methods, which also feed MissionCountDict.
 */
using UnityEngine;
using System.Collections.Generic;
using PelbeLor.Library;

public class GameWorld : MonoBehaviour
{

    private EffectCreateBox     m_effectCreateBox;
    private Character           m_character;
    private FishEffectTimer     m_fishEffectTimer;
    private InputSystem         m_inputSystem;

    /// <summary>
    /// Remaining play time counts down toward zero, and m_gameMaxTime is the ceiling that AddTime
    /// clamps to.
    /// </summary>
    private float               m_gameTimer;
    private float               m_gameMaxTime;

    private int                   m_fishCount;
    private int                   m_score;
    private int                   m_bossCount;

    private bool                m_isGaming;

    /// <summary>
    /// Seconds spent in the current boss battle. Update raises it, HitBossAttackIncreaseTime adds
    /// 10, and the boss clear bonuses read it.
    /// </summary>
    private float               m_bossTimer;
    private int                 m_nextBossSpawnFishCount;

    /// <summary>
    /// Any one of these three flags stops Update from running. m_isSlow only stops the normal
    /// countdown.
    /// </summary>
    private bool                m_isSlow;
    private bool                m_isPause;
    private bool                m_isBomb;

    private Boss                m_boss;

    private int                 m_currentBossStarValue;

    private bool                m_isComboFeverTime;

    private Spawner                 m_spawner;
    /// <summary>
    /// Every enemy handed out by Spawn, so that slow motion, EndSlowAction and cleanup can reach
    /// all live enemies. It is created in onLoaded, so Spawn and the removal methods need loading
    /// to have finished.
    /// </summary>
    private List<EnemyBase>         m_spawnObject;
    
    private bool                    m_isLoaded;

    private Dictionary<AchievementType, int>    m_specialFishCountDict;
    private Dictionary<MissionType, int>        m_MissionCountDict;

    /// <summary>
    /// m_bonusGold sums all gold earned this session, while m_currentBossGold holds only what was
    /// earned since the last boss clear or reset.
    /// </summary>
    private int     m_bonusGold;
    private int     m_currentBossGold;
    /// <summary>
    /// Per-boss coin drop settings filled by SetBossBonusValue. The min and max are stored scaled
    /// up by about ten times the attack damage, and GetBossBonus divides by ten again.
    /// </summary>
    private int     m_bossGoldProb;
    private int     m_bossGoldMin;
    private int     m_boosGoldMax;
    private int     m_bossClearGold;


    /// <summary>
    /// How many friend score entries have been overtaken. Entries are read from the end of
    /// ScoreList toward the front, and m_currentfbUserScore is the score of the one to beat next.
    /// </summary>
    private int     m_fbUserCount;
    private int     m_currentfbUserScore;

    /// <summary>
    /// True until the first boss model is set, so only one of SetBossBonusValue and SpawnBoss calls
    /// SetMdoelBoss for that first boss.
    /// </summary>
    private bool m_isGameFirstLoad;
    
    public EffectCreateBox      GetEffectCreateBox { get { return m_effectCreateBox; } }
    public Character            character { get { return m_character; } }
    public FishEffectTimer      GetFishEffectTimer { get { return m_fishEffectTimer; } }

    public InputSystem          GetInputSystem { get { return m_inputSystem; } }

    public float                GetTime { get { return m_gameTimer; } }
    public int                    GetFishCount { get { return m_fishCount; } }
    public int                  SetFishCount { set { m_fishCount = value; } }
    public int                    GetScore { get { return m_score; } }
    public int                  GetBossCount { get { return m_bossCount; } }
    
    public bool                 IsGaming { get { return m_isGaming; } set { m_isGaming = value; } }

    public Boss                 GetBoss { get { return m_boss; } }

    public int                  CurrentbossStarValue { get { return m_currentBossStarValue; } }

    public bool                 IsComboFeverTime { get { return m_isComboFeverTime; } }
    public bool                 IsLoaded { get { return m_isLoaded; } }

    public Dictionary<AchievementType, int>     SpecialFishCountDict { get { return m_specialFishCountDict; } }
    public Dictionary<MissionType, int>         MissionCountDict { get { return m_MissionCountDict; } }
    public int  BonusGold { get { return m_bonusGold; } }

    public void SetBossTime(float bossTimeValue)
    {
        m_bossTimer = bossTimeValue;
    }

    public void setNextBossSpawnFishCount(int nextBossSpawnFishCount)
    {
        m_nextBossSpawnFishCount = nextBossSpawnFishCount;
    }

    public bool     GetisSlow()
    {
        return m_isSlow;
    }
    
    #region initialize
    /// <summary>
    /// Must run before Load and StartGame, because it creates the dictionaries and looks up the
    /// children by their exact names.
    /// </summary>
    public void Initialize()
    {
        m_isGaming = false;
        m_gameMaxTime = 0;
        m_bossTimer = 0;
        m_nextBossSpawnFishCount = 0;
        m_currentBossGold = 0;
        m_isSlow = false;

        m_isGameFirstLoad = true;
        
        m_fishEffectTimer = transform.FindChild("FishEffectTimer").GetComponent<FishEffectTimer>();
        m_fishEffectTimer.Initialize();

        m_character                 = transform.FindChild("Character").GetComponent<Character>();
        m_character.Initialize();

        m_inputSystem               = transform.FindChild("InputSystem").GetComponent<InputSystem>();
        m_inputSystem.Initialize();

        m_specialFishCountDict = new Dictionary<AchievementType, int>();
        m_MissionCountDict = new Dictionary<MissionType, int>();

    }
    #endregion initialize

    #region Load
    /// <summary>
    /// Each prefab goes through a resource load, then an instantiation, then a preload step, in
    /// that order. onLoaded runs only after every process in the set has finished.
    /// </summary>
    public void Load()
    {
        BatchProcessFrameDelaySet loadSet = new BatchProcessFrameDelaySet();
        loadSet.AddProcess(new ResourceLoadProcess("Salmon00"));
        loadSet.AddProcess(new ResourceLoadProcess("Salmon01"));
        loadSet.AddProcess(new ResourceLoadProcess("Salmon02"));
        loadSet.AddProcess(new ResourceLoadProcess("Salmon03"));
        loadSet.AddProcess(new ResourceLoadProcess("Salmon04"));
        loadSet.AddProcess(new ResourceLoadProcess("GoldSalmon"));
        loadSet.AddProcess(new ResourceLoadProcess("Turtle"));
        loadSet.AddProcess(new ResourceLoadProcess("CatFish"));
        loadSet.AddProcess(new ResourceLoadProcess("Unagi"));
        loadSet.AddProcess(new ResourceLoadProcess("Bomb"));
        loadSet.AddProcess(new ResourceLoadProcess("Bottle"));
        
        loadSet.AddProcess(new ResourceLoadProcess("Boss/BossBase"));

        loadSet.AddProcess(new ResourceLoadProcess("Prefabs/GameScene/Spawner"));
        loadSet.AddProcess(new InstantiateProcess("Prefabs/GameScene/Spawner", true));
        loadSet.AddProcess(new PreloadProcess("Spawner"));
        loadSet.AddProcess(new ResourceLoadProcess("Prefabs/GameScene/CreateBox"));
        loadSet.AddProcess(new InstantiateProcess("Prefabs/GameScene/CreateBox", true));
        loadSet.AddProcess(new PreloadProcess("EffectCreateBox"));
        ProcessManager.Instance.StartProcess(loadSet, onLoaded);

    }
    void onLoaded()
    {
        // Finds the objects by the names the instantiation gave them. The prefab, boss base and
        // unused assets are then dropped from memory, since the instances already exist.
        m_effectCreateBox = GameObject.Find("CreateBox/EffectCreateBox").GetComponent<EffectCreateBox>();
        m_effectCreateBox.Initialize();

        m_spawner = GameObject.Find("Spawner").GetComponent<Spawner>();
        m_spawnObject = new List<EnemyBase>();
        ResourceManager.Instance.RemoveResource("Prefabs/GameScene/Spawner");
        ResourceManager.Instance.RemoveResource("Prefabs/GameScene/CreateBox");
        ResourceManager.Instance.RemoveResource("Boss/BossBase");
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // Marks loading done; IsLoaded stays false until this point.
        m_isLoaded = true;
        

    }
    #endregion Load


    #region Update
    void Update()
    {
        // The session only moves while it is running, not paused and not in a bomb pause.
        if (m_isGaming == false)
            return;

        if (m_isBomb)
            return;

        if (m_isPause)
            return;

        if (GameManager.Instance.IsBossBattle())
        {
            // During a boss battle the boss clock counts up only when no tutorial is active, and
            // the main countdown is frozen.
            if (TutorialManager.Instance.CurrentTutorialState == TutorialState.kInvalid)
            {
                m_bossTimer += Time.deltaTime;
            }
            
        }
        else if (!m_isSlow)
        {
            // In slow motion the countdown stops completely rather than slowing down.
            m_gameTimer -= Time.deltaTime;
        }

        UIManager.Instance.uiGame.GetUITimer.UpdateRemainedTime(m_gameTimer);

        if (m_gameTimer <= 0)
        {
            // While a boss exists, time over only ends the game when the boss is idle, so a boss
            // that is mid-action or losing keeps the session going.
            if (null != m_boss)
            {
                if (m_boss.StateController.CurrentState != BossState.kIdle
                    && m_boss.StateController.CurrentState != BossState.kLose)
                    return;

                if (m_boss.StateController.CurrentState == BossState.kLose)
                    return;

                m_character.SetDeadType(DeadType.kTimeOver);
                m_character.StateController.ChangeState(CharacterState.kLose, false);
                m_isGaming = false;
                return;
            }

            m_character.SetDeadType(DeadType.kTimeOver);
            m_character.StateController.ChangeState(CharacterState.kLose, false);
            m_isGaming = false;
            return;
        }

    }
    #endregion Update

    #region Action
    public void StartGame()
    {
        gameObject.SetActive(true);

        // Precedence makes the boost multiply only timeUpValue. For example, a stamina bonus of 60
        // and timeUpValue of 10 give 70 seconds with the stamina boost and 60 without it.
        m_gameMaxTime = 
            GameStatManager.Instance.StaminaBonus +
            (BoostManager.Instance.GetBoostUse(BoostType.kStamina) == true ? 1 : 0) 
            * DataManager.Instance.gameDataStorage.GetGameData(1).timeUpValue;

        m_gameTimer         = m_gameMaxTime;

        m_score             = 0;
        m_fishCount         = 0;
        m_bossCount         = 0;
        m_bonusGold = 0;
        m_currentBossGold = 0;
        m_fbUserCount = 0;

        m_currentfbUserScore = 0;
        
        InitMissionCountDict();


        m_isComboFeverTime = false;

        m_inputSystem.InitCountinuosComboCnt(true);

        m_fishEffectTimer.ClearEffectList();

        UIManager.Instance.uiGame.GetUITimer.InitTimer(m_gameTimer);
        UIManager.Instance.uiGame.SetScore(m_score);

        m_character.Initialize(1);

        // Picks the first friend to beat from the last entry of ScoreList, because m_fbUserCount
        // is 0 here; with 5 entries it reads index 4.
        if (DRABEROFaceBookManager.Instance.IsLogin == true
            && DRABEROFaceBookManager.Instance.ScoreList.Count > 0
            && DRABEROFaceBookManager.Instance.ScoreList.Count - m_fbUserCount >= 1)
        {
            FaceBookScoreInfo fbScore = DRABEROFaceBookManager.Instance.GetScoreInfo(DRABEROFaceBookManager.Instance.ScoreList.Count - m_fbUserCount - 1);
            if (null != DRABEROFaceBookManager.Instance.FriendPictureDict)
            {
                if (DRABEROFaceBookManager.Instance.FriendPictureDict.ContainsKey(fbScore.UserId))
                    UIManager.Instance.uiGame.SetFBUser(DRABEROFaceBookManager.Instance.FriendPictureDict[fbScore.UserId], fbScore.Score, true);
            }
            m_currentfbUserScore = fbScore.Score;
            m_fbUserCount++;
        }

        // The session starts paused with input hidden, so play begins only once Resume or Continue
        // clears the pause.
        m_isPause = true;
        m_isBomb = false;

        m_nextBossSpawnFishCount = DataManager.Instance.gameStageDataStorage.GetStageData(GameManager.Instance.CurrrentStage).bossSpawnFishCount;

        m_inputSystem.gameObject.SetActive(false);

        // Clearing first is required, since initSpecialFishCount uses Add and would throw on keys
        // that already exist.
        m_specialFishCountDict.Clear();
        initSpecialFishCount();

        m_inputSystem.ResetDirection();

       
        TutorialManager.Instance.StartTutorialPhase(TutorialState.kSlice);
    }


    /// <summary>
    /// Tears down effects, UI, the boss and all enemies but keeps this object active, unlike
    /// StopGame, which also idles the character and deactivates the world.
    /// </summary>
    public void DisabledGame(bool _isBossAct)
    {
        m_effectCreateBox.AllObjectDisable();
        m_character.DisabledAllEffect();

        UIManager.Instance.uiGame.GetUIBossState.Close();
        UIManager.Instance.uiEffect.DisableAll(_isBossAct);
        ClearBoss();
        RemoveAllSpawnObject();

        m_isGaming = false;
    }

    public void StopGame()
    {
        m_isGaming = false;
        m_effectCreateBox.AllObjectDisable();
        m_character.StateController.ChangeState(CharacterState.kIdle, false);
        m_character.DisabledAllEffect();
        
        gameObject.SetActive(false);
        
       

        ClearBoss();
        RemoveAllSpawnObject();

    }

    public void EndGame(bool _isBossAct = false)
    {
        m_isGaming = false;
        
        DisabledGame(_isBossAct);
    }

    /// <summary>
    /// Pushes the slow state to every tracked enemy. The background animation resumes only outside
    /// a boss battle.
    /// </summary>
    public void SetSlow(bool _isSlow)
    {
        foreach (var item in m_spawnObject)
        {
            item.SetPhysicalData(_isSlow);
        }
        if (_isSlow)
        {
            GameManager.Instance.BgController.PauseBackGroundAni();
        }
        else
        {
            if (!GameManager.Instance.IsBossBattle())
            {
                GameManager.Instance.BgController.RemuseBackGroundAni();
            }
        }
        
        m_isSlow = _isSlow;

      
    }

    public void EndSlowAction()
    {
        // World position of the top right corner of the screen, so endPos.y is the top edge.
        Vector3 endPos = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));

        foreach (var item in m_spawnObject)
        {
            // Only rising enemies that have not been slashed are sped up. The new upward speed is
            // 1.5 times the top edge minus the enemy height, capped at 14. For example, with a top
            // edge of 5 and the enemy at -3, the speed is 7.5 + 3 = 10.5.
            if (0 < item.GetRigidbody.velocity.y && item.GetSlached() == false)
            {
                float endTop = endPos.y * 1.5f - item.transform.position.y;

                if (endTop > 14)
                    endTop = 14;

                item.GetRigidbody.velocity = new Vector2(item.GetRigidbody.velocity.x, endTop);
            }
        }
    }

    public void IncreaseFishCount()
    {
        m_fishCount++;


        // Reaching the clear count starts the boss stage once; further fish during the battle do
        // not restart it.
        if (GameManager.Instance.IsStageClear(m_fishCount) == true
            && GameManager.Instance.IsBossBattle() == false)
        {
            TutorialManager.Instance.StartTutorialPhase(TutorialState.kBoss);
            GameManager.Instance.StartBossStage();
        }
    }

    public void HitBossAttackIncreaseTime()
    {
        if (GameManager.Instance.IsBossBattle() == true)
        {
            m_bossTimer += 10f;
        }
    }

    public void IncreateBossCount()
    {
        m_bossCount++;
    }

    public void AddScore(int _score)
    {
        int scoreValue = _score;

        // The double buff adds the base score again, so 100 becomes 200, and a double text pops
        // up.
        if (BuffManager.Instance.isBuffExist(BuffType.kDouble))
        {
            scoreValue += _score;
            m_effectCreateBox.PopDoubleText();
        }

        m_score += scoreValue;
        UIManager.Instance.uiGame.UpdateScore(m_score);

        if (DRABEROFaceBookManager.Instance.IsLogin == true
            && DRABEROFaceBookManager.Instance.ScoreList.Count != 0)
        {
            faceBookUiUpdate();
        }
        GameManager.Instance.gameWorld.MissionCountDict[MissionType.Score] = m_score;
    }
    
    void faceBookUiUpdate()
    {

        // Once the player passes the current friend, the next entry toward the front of ScoreList
        // becomes the target. When none are left, the player's own picture is shown once, and
        // after that the best score display follows the score.
        if (m_score > m_currentfbUserScore)
        {
            if (DRABEROFaceBookManager.Instance.ScoreList.Count - m_fbUserCount >= 1)
            {
                FaceBookScoreInfo fbScore = DRABEROFaceBookManager.Instance.GetScoreInfo(DRABEROFaceBookManager.Instance.ScoreList.Count - m_fbUserCount - 1);
                if (DRABEROFaceBookManager.Instance.FriendPictureDict.ContainsKey(fbScore.UserId))
                    UIManager.Instance.uiGame.SetFBUser(DRABEROFaceBookManager.Instance.FriendPictureDict[fbScore.UserId], fbScore.Score, false);
                m_currentfbUserScore = fbScore.Score;
                m_fbUserCount++;
            }
            else if (DRABEROFaceBookManager.Instance.ScoreList.Count - m_fbUserCount == 0)
            {

                if (DRABEROFaceBookManager.Instance.FriendPictureDict.ContainsKey(DRABEROFaceBookManager.Instance.MyUserId))
                    UIManager.Instance.uiGame.SetFBUser(DRABEROFaceBookManager.Instance.FriendPictureDict[DRABEROFaceBookManager.Instance.MyUserId], m_score, false);

                m_fbUserCount++;

            }
            else
            {
                UIManager.Instance.uiGame.SetFBBestScore(m_score);
            }
        }
    }
    
    public void SetGameTime(float time)
    {
        m_gameTimer = time;
        UIManager.Instance.uiGame.GetUITimer.ReSetImgBar();
        UIManager.Instance.uiGame.GetUITimer.EffectTime(time);
        UIManager.Instance.uiGame.GetUITimer.UpdateRemainedTime(m_gameTimer);
    }

    public void AddTime(float time)
    {
        // The result is clamped to 0 to m_gameMaxTime. Rising from below 10 seconds to 10 or more
        // swaps the alert music back to the in-game music outside boss battles; for example, 7 + 5
        // gives 12.
        if (m_gameTimer < 0)
        {
            m_gameTimer = 0;
        }
        float remainTime = m_gameTimer;
        m_gameTimer += time;
        if (m_gameTimer >= m_gameMaxTime)
        {
            m_gameTimer = m_gameMaxTime;
        }
        else if (m_gameTimer <= 0)
        {
            m_gameTimer = 0;
        }

        if (m_gameTimer >= 10 && remainTime < 10)
        {
            if (false == GameManager.Instance.IsBossBattle())
            {
                SoundManager.Instance.StopSound(SoundType.kBgmAlert);

                SoundManager.Instance.PlaySound(SoundType.kBgmInGame, true);
                UIManager.Instance.uiGame.GetUITimer.ReSetImgBar();
            }
        }

        UIManager.Instance.uiGame.GetUITimer.EffectTime(time);
        UIManager.Instance.uiGame.GetUITimer.UpdateRemainedTime(m_gameTimer);
    }


    #endregion Action

    public float GetBossClearBonusScore()
    {
        float value = 0;

        BossData bossData = DataManager.Instance.bossDataStorage.GetBossData(GameManager.Instance.GetBossID());
        // Boss time counts at most 60 seconds here. With addScore 1000, addTime 90 and a constant
        // of 10, a 40 second fight gives 1000 + 50 × 10 = 1500, and any fight of 60 seconds or
        // longer gives 1300.
        if (m_bossTimer < 60)
        {
            value = bossData.addScore + ((bossData.addTime - m_bossTimer) * bossData.bonusScoreConstant);
        }
        else {
            value = bossData.addScore + ((bossData.addTime - 60) * bossData.bonusScoreConstant);
        }

        return value;
    }

    public float GetBossClearBonusTime()
    {
        float value = 0;
        BossData bossData = DataManager.Instance.bossDataStorage.GetBossData(GameManager.Instance.GetBossID());
        // Also sets the star rating. Finishing within the best time gives 3 stars and the full
        // addTime, within the base time gives 2 stars and half, and slower gives 1 star and a
        // third; an addTime of 30 yields 30, 15 or 10.
        if (m_bossTimer <= bossData.bossBestTime)
        {
            value = bossData.addTime;
            m_currentBossStarValue = 3;
        }
        else if (m_bossTimer <= bossData.bossBaseTime)
        {
            value = bossData.addTime / 2f;
            m_currentBossStarValue = 2;
        }
        else
        {
            value = bossData.addTime / 3f;

            m_currentBossStarValue = 1;
        }

        return value;
    }

    public void RemoveAllSpawnObject()
    {
        // Enemies are only deactivated, not destroyed, before the list is cleared.
        foreach (EnemyBase item in m_spawnObject)
        {
            item.gameObject.SetActive(false);
        }

        m_spawnObject.Clear();        
    }

    public void RemoveSpawnObject(EnemyBase remove)
    {
        remove.gameObject.SetActive(false);
        m_spawnObject.Remove(remove);
    }

    public List<EnemyBase> Spawn(SpawnType type, int count = 1)
    {
        // Adds the new enemies to the tracked list so later slow motion and cleanup reach them.
        List<EnemyBase> list = m_spawner.Spawn(type, count);

        m_spawnObject.AddRange(list);
        return list;
    }

    public bool IsSpawnTypeExists(SpawnType type)
    {
        return null != m_spawnObject.Find(x => x.GetSpawnType() == type);
    }

    public Boss SpawnBoss(int modelId)
    {
        // On the first spawn the model was already set by SetBossBonusValue while the flag was
        // still true; later spawns set it here.
        if (m_isGameFirstLoad)
        {
            m_isGameFirstLoad = false;
        }
        else {
            m_spawner.SetMdoelBoss(modelId);
        }
        
        m_boss = m_spawner.SpawnBoss(modelId);

        return m_boss;
    }

    public Boss GetCurrentBoss()
    {
        return m_boss;
    }

    public void SetBossBonusValue(int bossId)
    {

        m_bossGoldProb = DataManager.Instance.BossModelDataStorage.BossModelDataPack[bossId].CoinProb;
        // Coin bounds are multiplied by the attack damage times ten, cut to an integer. With
        // CoinMin 5 and damage 1.5, the stored minimum is 75.
        m_bossGoldMin = DataManager.Instance.BossModelDataStorage.BossModelDataPack[bossId].CoinMin * (int)(GameStatManager.Instance.AttackDamage * 10);
        m_boosGoldMax = DataManager.Instance.BossModelDataStorage.BossModelDataPack[bossId].CoinMax * (int)(GameStatManager.Instance.AttackDamage * 10);
        m_bossClearGold = DataManager.Instance.BossModelDataStorage.BossModelDataPack[bossId].Coin;

        if (m_isGameFirstLoad)
        {
            m_spawner.SetMdoelBoss(bossId);
        }
        
    }

    public void GetBossBonus()
    {
        // Random.Range(0, 100) returns 0 to 99, so CoinProb acts as a percent chance. The integer
        // range leaves out the max, and the result is scaled by 0.1 and rounded, so 75 becomes 8.
        if (UnityEngine.Random.Range(0, 100) < m_bossGoldProb)
        {
            int bonusGold = Mathf.RoundToInt(UnityEngine.Random.Range(m_bossGoldMin, m_boosGoldMax) * 0.1f);
            UIManager.Instance.uiEffect.BossCoinEffect(GameManager.Instance.gameWorld.GetInputSystem.currentDirection, bonusGold);
            addBonusGold(bonusGold);
        }
    }

    public void ClearBoss()
    {
        if (null != m_boss)
        {
            m_boss.BossAnimator.gameObject.SetActive(false);
            m_boss.gameObject.SetActive(false);
            m_boss.ResetBossOrder();
        }

        m_boss = null;
    }

    #region Pause_Resume
    public void Puase()
    {
        m_isPause = true;
    }

    public void Resume()
    {
        m_isPause = false;
    }

    /// <summary>
    /// Clears both the pause and the bomb stop and ends fever at once, so Update can run again.
    /// </summary>
    public void Continue()
    {
        if(DRABEROFaceBookManager.Instance.IsLogin == true)
            UIManager.Instance.uiGame.SetFBBestScore(-1);
        
        m_isPause = false;
        m_isBomb = false;
        
        m_isComboFeverTime = false;
    }
    #endregion Pause_Resume

    public void Bomb()
    {
        m_isBomb = true;

    }

    public void EnableComboFeverTime()
    {
        m_isComboFeverTime = true;
    }

    public void DisableComboFeverTime()
    {
        // Fever stays on until STSUtility.SleepEndEvent calls back, with 3f passed as the delay.
        StartCoroutine(STSUtility.SleepEndEvent(() =>
        {
            m_isComboFeverTime = false;
        }, 3f));
    }

    void initSpecialFishCount()
    {
        foreach (var item in System.Enum.GetValues(typeof(AchievementType)))
        {
            m_specialFishCountDict.Add((AchievementType)item, 0);
        }
    }

    public void InitMissionCountDict()
    {
        m_MissionCountDict.Clear();

        foreach (var item in System.Enum.GetValues(typeof(MissionType)))
        {
            m_MissionCountDict.Add((MissionType)item, 0);
        }
    }

    public void SetInitCurrentBossGold()
    {
        m_currentBossGold = 0;
    }

    public void addBonusGold(int gold)
    {
        m_bonusGold += gold;
        m_currentBossGold += gold;
        GameManager.Instance.gameWorld.MissionCountDict[MissionType.Coin] = m_bonusGold;
    }
    
    /// <summary>
    /// Adds the boss clear gold to both totals, then returns and resets the gold gathered during
    /// this boss.
    /// </summary>
    public int GetClearBossGold()
    {
        addBonusGold(m_bossClearGold);

        int tempGold = m_currentBossGold;
        m_currentBossGold = 0;

        return tempGold;
    }
}
