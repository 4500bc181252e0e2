/*
 * Drives one boss in battle. FirstInit builds a state controller holding eight processors, each
 * given this boss. SetModel picks a visual model and random accessories, and Initialize loads HP
 * and attack power for the current boss ID and starts the appear sequence. Update steps the
 * current processor only while the game is running. Touches on the hit object reach DoEffect,
 * which counts combos, records missions and lowers HP through DecreaseHP, switching to kLose at
 * zero. The processors read back CurrentHand, BossAnimator and ChildSpriteRenderers, so FirstInit
 * must run before SetModel, and SetModel before Initialize enters kAppear.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class Boss : MonoBehaviour, IEffect
{
    /// <summary>他ステートコントローラ.</summary>
    private TStateController<BossState> m_stateController;
    /// <summary>ステートコントローラプロパティ.</summary>
    public TStateController<BossState> StateController
    {
        get { return m_stateController; }
    }

    /// <summary>今の手の状態.</summary>
    private BossHandState m_currentHand;
    /// <summary>今の手の状態プロパティ.</summary>
    public BossHandState CurrentHand
    {
        get { return m_currentHand; }
        set { m_currentHand = value; }
    }

    /// <summary>ボスのHP.</summary>
    private float m_bossHP;
    /// <summary>ボスの最大HP.</summary>
    private float m_bossMaxHp;
    /// <summary>ボスのHPプロパティ.</summary>
    public float GetBossHP { get { return m_bossHP; } }

    /// <summary>ボス本体の当たり判定.</summary>
    private GameObject m_hitObj;
    public GameObject GetHitObj{get { return m_hitObj; }}

    /// <summary>ボスのエフェクト.</summary>
    private BossEffect m_bossEffect;
    public BossEffect GetBossEffect { get { return m_bossEffect; } }

    /// <summary>ボスを触って当てた時に呼ばれる.</summary>
    private VoidCallback m_HitCallback;
    /// <summary>
    /// Write-only. Assigning a non-null callback restarts the combo count at zero, while assigning
    /// null keeps it. DoEffect invokes this callback on every accepted hit, and Initialize clears
    /// it, so a callback has to be set after Initialize before the boss takes hits.
    /// </summary>
    public VoidCallback SetHitCallback
    {
        set 
        {
            if (value != null) //NullでなければBossComboを初期化する
            {
                m_hitComboCount = 0;
            }
            m_HitCallback = value; 
        }
    }

    /// <summary>初期化されたか.</summary>
    private bool m_isInitialize;
    public bool IsInitialize { get { return m_isInitialize; } }

    /// <summary>攻撃力.</summary>
    private float m_attackPower;
    public float AttackPower { get { return m_attackPower; } }

    /// <summary>ヒット数.</summary>
    private int m_hitComboCount;

    /// <summary> ボスのイメージ </summary>
    private GameObject m_bossImg;

    /// <summary> ボスの帽子画像 </summary>
    private Sprite m_hatSprite;

    /// <summary> ボスの眼鏡 </summary>
    private Sprite m_sungleSprite;

    /// <summary> ボスの服 </summary>
    private Sprite m_bodySprite;
     
    /// <summary>ボスの名前</summary>
    private string m_bossName;
      
    private Animator m_animator;
    /// <summary>ボスのAnimator.</summary>
    public Animator BossAnimator { get { return m_animator; } }

    /// <summary>ボスの顔イメージ.</summary>
    private int m_bossFaceIcon;
    public int BossFaceIcon { get { return m_bossFaceIcon; } }

    /// <summary>ボスの出現の状態.</summary>
    private BossAppearProcessor m_BossAppearState;
    /// <summary>BossAppearStateの時間を取得する.</summary>
    public int GetBossAppearProcessorTimeIndex { get { return m_BossAppearState.GetTimeIndex; } }

    /// <summary>外見ID.</summary>
    private int m_bossModelId;
    public int BossModelId { get { return m_bossModelId; } }
    /// <summary>Orderの各リスト</summary>
    private List<int> m_bossModelOrderList;

    /// <summary>ユーザボスのHP傷スプライトのリスト. </summary>
    private List<GameObject> m_scarList;
    /// <summary>
    /// User-boss scars: seven scar objects sit under Head/scar. m_scarValue is the next HP-fraction
    /// threshold. It starts at 0.8 and drops by 0.2 each time HP reaches it, so reaching roughly
    /// 0.8, 0.6, 0.4 and 0.2 of max HP each reveals one scar. Only one step happens per hit, so a
    /// hit that skips two thresholds reveals one scar and the next hit reveals another.
    /// </summary>
    private const int m_kScarMax = 7;
    private const float m_kScarInitValue = 0.8f;
    private const float m_kScarStepValue = 0.2f;
    private float m_scarValue;

    /// <summary>このBossのSpriteRendererリスト.</summary>
    private SpriteRenderer[] m_childSpriteRenderers;
    public SpriteRenderer[] ChildSpriteRenderers { get { return m_childSpriteRenderers; } }

    ///<summary>
    ///初回の初期化.
    ///</summary>
    public void FirstInit()
    {
        // stateをセット
        m_hitObj = this.transform.FindChild("hit").gameObject;
        m_bossEffect = new BossEffect(this);
        m_stateController = new TStateController<BossState>();
        // The appear processor is also kept in a field so its phase index can be read through
        // GetBossAppearProcessorTimeIndex. Its constructor captures this object's current position
        // and scale as the final resting pose.
        m_BossAppearState = new BossAppearProcessor(this);
        m_stateController.AddState(BossState.kAppear, m_BossAppearState);
        m_stateController.AddState(BossState.kInvalid, new BossInvaildProcessor(this));
        m_stateController.AddState(BossState.kIdle, new BossIdleProcessor(this));
        m_stateController.AddState(BossState.kReady, new BossReadyProcessor(this));
        m_stateController.AddState(BossState.kAttack, new BossAttackProcessor(this));
        m_stateController.AddState(BossState.kAttackMiss, new BossAttackMissProcessor(this));
        m_stateController.AddState(BossState.kWin, new BossWinProcessor(this));
        m_stateController.AddState(BossState.kLose, new BossLoseProcessor(this));
        // Starts in kInvalid; Initialize later switches to kAppear.
        m_stateController.ChangeState(BossState.kInvalid);

        m_currentHand = BossHandState.kInvalid;
        
        m_bossModelId = 0;

        m_scarList = new List<GameObject>();
    }

    ///<summary>
    ///毎フレームの更新.
    ///</summary>
    void Update()
    {
        if (!GameManager.Instance.IsGaming)
        {
            return;
        }
        m_stateController.Update(Time.deltaTime);     
    }

    /// <summary>
    /// モデルを変更.
    /// </summary>
    /// <param name="id">The Model Id Value.</param>
    public void SetModel(int id)
    {
        // Cleared so that Disable does nothing until Initialize runs again for the new model.
        m_isInitialize = false;


        // The id indexes the model data pack. The entry's Model value, not the id itself, chooses
        // the child object and decides whether the user-boss branch runs.
        BossModelData bossModelData = DataManager.Instance.BossModelDataStorage.BossModelDataPack[id];
        m_bossModelId = bossModelData.Model;

        // A user boss takes its child name from the saved user boss model id, uses face icon 0 and
        // resets the scar threshold to 0.8.
        if (m_bossModelId == UserBossManager.kBossLogicDataId)
        {
            m_bossName = "Boss" + UserBossManager.Instance.CurrentUserBossModelId;
            m_bossFaceIcon = 0;
            m_scarValue = m_kScarInitValue;
        }
        else
        {
            // Built-in models use a two-digit suffix, e.g. Model 3 gives the child name Boss03.
            // CheckMission later parses this same name as a MissionType.
            m_bossName = "Boss" + m_bossModelId.ToString("00");
            m_bossFaceIcon = bossModelData.FaceSpriteId;
        }
        m_bossImg = this.transform.FindChild(m_bossName).gameObject;

        // Each accessory slot gets a sprite name chosen by weighted random from the model's list,
        // loaded from under Boss/.
        m_bossImg.transform.FindChild("Head/AccHat/Item").GetComponent<SpriteRenderer>().sprite =
            ResourceManager.Instance.Load<Sprite>("Boss/" + RandomUtil<string>.GenerateProbResult(bossModelData.HatList));
        m_bossImg.transform.FindChild("Head/AccSungle/Item").GetComponent<SpriteRenderer>().sprite =
            ResourceManager.Instance.Load<Sprite>("Boss/" + RandomUtil<string>.GenerateProbResult(bossModelData.GlasseList));
        m_bossImg.transform.FindChild("boss00_body00/AccBody/Item").GetComponent<SpriteRenderer>().sprite =
            ResourceManager.Instance.Load<Sprite>("Boss/" + RandomUtil<string>.GenerateProbResult(bossModelData.AccList));

        // The sprites are read back from the renderers so CheckMission can tell which slots ended
        // up holding a sprite.
        m_hatSprite = m_bossImg.transform.FindChild("Head/AccHat/Item").GetComponent<SpriteRenderer>().sprite;
        m_sungleSprite = m_bossImg.transform.FindChild("Head/AccSungle/Item").GetComponent<SpriteRenderer>().sprite;
        m_bodySprite = m_bossImg.transform.FindChild("boss00_body00/AccBody/Item").GetComponent<SpriteRenderer>().sprite;

        // ユーザボスのとき、顔のSpriteを変更する.
        if (m_bossModelId == UserBossManager.kBossLogicDataId)
        {
            setUserBossFaceImg();
        }

        m_animator = m_bossImg.GetComponent<Animator>();

        // The image and its parent are briefly activated, then both left inactive. The appear
        // processor shows the image again through SetBossImgActive.
        m_bossImg.transform.parent.gameObject.SetActive(true);
        m_bossImg.SetActive(true);
        m_bossImg.transform.parent.gameObject.SetActive(false);
        m_bossImg.SetActive(false);

        /// モデルのSpriteRendererを取得.
        m_childSpriteRenderers = m_bossImg.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        
        // Any state from the previous model is dropped by returning to kInvalid and clearing the
        // hand.
        m_stateController.ChangeState(BossState.kInvalid);

        m_currentHand = BossHandState.kInvalid;
    }

    /// <summary>
    /// ユーザのセーブされた外見の顔画像を取得する.
    /// </summary>
    private void setUserBossFaceImg()
    {
        // Rebuilt on every user-boss model change, so the list holds exactly seven scars, all
        // hidden.
        m_scarList.Clear();

        // The two half-face sprites go to faceSprite under myboss_facedummy00 and
        // myboss_facedummy01. If null comes back, the existing face sprites stay as they are.
        Sprite[] halfFaceSprites = UserBossManager.Instance.GetUserBossHalfFace(UserBossManager.kBossStartIndex);
        SpriteRenderer[] faceRenderers = new SpriteRenderer[2];

        if (halfFaceSprites != null)
        {
            for (int i = 0; i < 2; ++i)
            {
                faceRenderers[i] = m_bossImg.transform.FindChild("Head/myboss_facedummy0" + i + "/faceSprite").GetComponent<SpriteRenderer>();
                faceRenderers[i].sprite = halfFaceSprites[i];
            }
        }
        for (int i = 0; i < m_kScarMax; ++i)
        {
            m_scarList.Add(m_bossImg.transform.FindChild("Head/scar/scar" + i.ToString("00")).gameObject);
            m_scarList[i].SetActive(false);
        }
    }
    /// <summary>
    /// ランダムで傷を有効にする.
    /// </summary>
    public void ActiveBossScarImg()
    {
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to 6.
        // The loop keeps drawing until it lands on a hidden scar.
        int index = UnityEngine.Random.Range(0, m_kScarMax);

        while (m_scarList[index].activeSelf)
        {
            index = UnityEngine.Random.Range(0, m_kScarMax);
        }
        m_scarList[index].SetActive(true);
    }

    ///<summary>
    ///ボスをゲーム開始.
    ///</summary>
    public void Initialize()
    {
        // Scale starts at zero so the boss stays invisible until the appear processor's first
        // phase sets its scale.
        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        m_bossHP = DataManager.Instance.bossDataStorage.GetBossData(GameManager.Instance.GetBossID()).bossHP;
        m_attackPower = DataManager.Instance.bossDataStorage.GetBossData(GameManager.Instance.GetBossID()).attackPower;
        UIManager.Instance.uiGame.GetUIBossState.SetBossHP = m_bossHP;
        // Max HP is captured here for the scar thresholds checked in DecreaseHP.
        m_bossMaxHp = m_bossHP;
        UIManager.Instance.uiGame.GetUIBossState.UpdateBossHP(0.0f); 
        m_hitObj.SetActive(false);
        m_HitCallback = null;
        m_stateController.ChangeState(BossState.kAppear);
        m_isInitialize = true;
        m_hitComboCount = 0;
    }

    ///<summary>
    ///ボスを終了する.
    ///</summary>
    public void Disable()
    {
        // Guarded by m_isInitialize, so calling Disable after SetModel, before Initialize, or a
        // second time does nothing.
        if (!m_isInitialize)
        {
            return;
        }

        this.m_bossImg.SetActive(false);
        m_bossEffect.DisableAllEffect();
        this.StateController.ChangeState(BossState.kInvalid);
        HitAct(false);
        this.gameObject.SetActive(false);
        m_isInitialize = false;
    }

    ///<summary>
    ///ボスが出す手を決める（ランダム）.
    ///</summary>
    public BossHandState GetHand()
    {
        // During the boss tutorial's two avoid steps the hand is fixed instead of rolled: left for
        // the one-hand step, both hands for the two-hand step.
        if(TutorialManager.Instance.CurrentTutorialState == TutorialState.kBoss)
        {
            TutorialBoss tutoBoss = (TutorialBoss)TutorialManager.Instance.TutorialStage[TutorialState.kBoss];
            if(tutoBoss.GetTutorialBossState == TutorialBossState.kTryOneHandAttackAvoide)
            {
                m_currentHand = BossHandState.kLeft;
                return m_currentHand;
            }
            if (tutoBoss.GetTutorialBossState == TutorialBossState.kTryTwoHandsAttackAvoide)
            {
                m_currentHand = BossHandState.kTwoHand;
                return m_currentHand;
            }
        }
       
        // Weighted roll: each punch entry is the weight of the hand whose enum value equals its
        // index. Example: weights {2, 3, 5} give a total of 10, and roll 4 passes the running sum
        // 2, then falls below 5, so hand 1 is chosen. If every weight is zero, nothing is selected
        // and the previously stored hand is returned.
        int[] punch = DataManager.Instance.bossDataStorage.GetBossData(GameManager.Instance.GetBossID()).punch;

        // 合計値を取得
        int total = 0;
        for (int i = 0; i < punch.Length; ++i)
        {
            total += punch[i];
        }

        // 抽選値を出す
        int roll = UnityEngine.Random.Range(0, total);

        // 次のラインと比較
        int hand = 0;
        for (int i = 0; i < punch.Length; ++i)
        {
            hand += punch[i];
            if (roll < hand)
            {
                m_currentHand = (BossHandState)i;
                break;
            }
        }

        return m_currentHand;
    }

    /// <summary>
    /// ボスの画像のactiveを変更する.
    /// </summary>
    /// <param name="_isAct"></param>
    public void SetBossImgActive(bool _isAct)
    {
        m_bossImg.SetActive(_isAct);
    }
    /// <summary>
    /// ボスを触れるかのスイッチ.
    /// </summary>
    /// <param name="isAct">If set to <c>true</c> is act.</param>
    public void HitAct(bool isAct)
    {
        m_hitObj.SetActive(isAct);
    }

    /// <summary>
    /// Bossにキャラの攻撃力を与える.ボスのHPも減る.
    /// </summary>
    public void DecreaseHP()
    {
        SoundManager.Instance.PlaySound(SoundType.kFxBossHit, false);
        // Damage comes from GameStatManager.AttackDamage, not from this boss's attack power, and
        // HP can go below zero.
        m_bossHP -= GameStatManager.Instance.AttackDamage;                               
        UIManager.Instance.uiGame.GetUIBossState.UpdateBossHP(m_bossHP);
        // Example: with max HP 100, HP falling to 78 gives 0.78, which is at or below 0.8. One
        // scar appears and the next threshold becomes 0.6.
        if (GameManager.Instance.IsCurrentUserBoss && m_bossHP / m_bossMaxHp <= m_scarValue)
        {
            m_scarValue -= m_kScarStepValue;
            GameManager.Instance.GetCurrentBoss().ActiveBossScarImg();
        }
        // Mission counters are updated before the switch to kLose.
        if (m_bossHP <= 0.0f)
        {
            this.CheckMission();
            this.m_stateController.ChangeState(BossState.kLose);
        }        
    }

    /// <summary>
    /// Counts a defeat for the mission named after the boss, for BossPartsAll, and for each
    /// accessory slot holding a sprite. Enum.Parse throws if m_bossName is not a MissionType
    /// member.
    /// </summary>
    private void CheckMission()
    {
        MissionType missionType = (MissionType)Enum.Parse(typeof(MissionType), m_bossName);
        GameManager.Instance.gameWorld.MissionCountDict[missionType]++;

        GameManager.Instance.gameWorld.MissionCountDict[MissionType.BossPartsAll]++;
        if (m_hatSprite != null)
        {
            GameManager.Instance.gameWorld.MissionCountDict[MissionType.BossHat]++;
        }
        if (m_sungleSprite != null)
        {
            GameManager.Instance.gameWorld.MissionCountDict[MissionType.BossSunglasses]++;
        }
        if (m_bodySprite != null)
        {
            GameManager.Instance.gameWorld.MissionCountDict[MissionType.BossBody]++;
        }
    }
    /// <summary>
    /// キャラ操作実行.
    /// </summary>
    /// <param name="collider"></param>
    public void DoEffect(UnityEngine.Collider2D collider)
    {
        // Hits count only while the boss is idle during play. The hit callback runs first, then
        // the combo bookkeeping, then the damage.
        if (m_stateController.CurrentState != BossState.kIdle || !GameManager.Instance.IsGaming)
        {
            return;
        }
        m_HitCallback();

        m_hitComboCount++;
        
        // The BossCombo mission stores the best combo reached, not a sum.
        if (m_hitComboCount > GameManager.Instance.gameWorld.MissionCountDict[MissionType.BossCombo])
        {
            GameManager.Instance.gameWorld.MissionCountDict[MissionType.BossCombo] = m_hitComboCount;
        }
        
        // The combo text is nudged left only for two-digit counts. For example, combo 12 uses x
        // -0.38, while combo 7 or 150 uses -0.2.
        if (m_hitComboCount < 10)
        {
            GameManager.Instance.gameWorld.GetEffectCreateBox.SetEffectPosition(new Vector3(-0.2f, 1.7f, 0));
        }
        else if (m_hitComboCount < 100)
        {
            GameManager.Instance.gameWorld.GetEffectCreateBox.SetEffectPosition(new Vector3(-0.38f, 1.7f, 0));
        }
        else
        {
            
            GameManager.Instance.gameWorld.GetEffectCreateBox.SetEffectPosition(new Vector3(-0.2f, 1.7f, 0));
        }
        GameManager.Instance.gameWorld.GetEffectCreateBox.PopTextComboEffect(m_hitComboCount);
        
        this.DecreaseHP();
    }

    /// <summary>
    /// BossModelOrderのリストを入れ終わるときに呼ぶ.
    /// </summary>
    /// <param name="bossOrderList"></param>
    public void SetBossOrderList(List<int> bossOrderList)
    {
        // Stores the list reference itself. BossAppearProcessor passes its own list, which it
        // clears and refills in each Begin.
        m_bossModelOrderList = bossOrderList;
    }

    /// <summary>
    /// 画像Orderを初期処理へ.
    /// </summary>
    public void ResetBossOrder()
    {
        // Does nothing until an appear sequence has recorded the orders. Renderers are fetched
        // again from the animator's object, inactive ones included, and matched by index. They
        // must therefore come in the same order and count as ChildSpriteRenderers had when the
        // list was recorded.
        if (m_bossModelOrderList == null || m_bossModelOrderList.Count == 0)
        {
            return;
        }
        SpriteRenderer[] _spriteRenderers = m_animator.gameObject.GetComponentsInChildren<SpriteRenderer>(true);

        // Sprite Order を初期状態に戻す.
        for (int i = 0; i < _spriteRenderers.Length; i++)
        {
            _spriteRenderers[i].sortingOrder = m_bossModelOrderList[i];
        }
    }

    private void enableHit()
    {
    }
}
