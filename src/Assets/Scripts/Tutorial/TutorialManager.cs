using System.Collections.Generic;
using UnityEngine;
using PelbeLor.Library;

/// <summary>
/// Class <c>TutorialManager</c> manages tutorial at whole game.
/// </summary>
public class TutorialManager : PelbeLor.Library.Unity.TMonoSingleton<TutorialManager>
{
    // Contain tutorial stages.
    private Dictionary<TutorialState, ITutorial> m_tutorialStage = null;
    // Current tutorial state.
    private TutorialState m_currentTutorialState = TutorialState.kInvalid;

    private GameObject m_bossAttack = null;
    private GameObject m_guideArrow = null;
    private GameObject m_guideFinger = null;
    private GameObject m_bossOneHand = null;
    private GameObject m_bossTwoHands = null;

    // Indicate that tutorial manager is already loaded resources.
    private bool m_isLoaded = false;
    private bool m_currentTutorialInputActive = false;

    /// <summary>
    /// Tutorial stage list.
    /// </summary>
    public Dictionary<TutorialState, ITutorial> TutorialStage
    {
        get { return m_tutorialStage; }
    }

    /// <summary>
    /// Current tutorial state.
    /// </summary>
    public TutorialState CurrentTutorialState
    {
        get { return m_currentTutorialState; }
        set { m_currentTutorialState = value; }
    }

    /// <summary>
    /// Boss attack triger.
    /// </summary>
    public GameObject BossAttack
    {
        get { return m_bossAttack;  }
    }

    /// <summary>
    /// Guide arrow.
    /// </summary>
    public GameObject GuideArrow
    {
        get { return m_guideArrow; }
    }

    /// <summary>
    /// Guide finger.
    /// </summary>
    public GameObject GuideFinger
    {
        get { return m_guideFinger; }
    }

    /// <summary>
    /// Boss one hand attack avoid guide.
    /// </summary>
    public GameObject BossOneHand
    {
        get { return m_bossOneHand; }
    }

    /// <summary>
    /// Boss two hands attack avoid guide.
    /// </summary>
    public GameObject BossTwoHands
    {
        get { return m_bossTwoHands; }
    }

    /// <summary>
    /// Whether input is active in the current tutorial.
    /// </summary>
    public bool CurrentTutorialInputActive
    {
        get { return m_currentTutorialInputActive; }
        set { m_currentTutorialInputActive = value; }
    }

    /// <summary>
    /// Initialize Tutorial manager.
    /// </summary>
    public override void Initialize()
    {
        // tutorial stage.
        m_tutorialStage = new Dictionary<TutorialState, ITutorial>();

        // Current tutorial state.
        m_currentTutorialState = TutorialState.kInvalid;
    }

    /// <summary>
    /// Load resources.
    /// </summary>
    private void load()
    {
        m_tutorialStage.Add(TutorialState.kSlice, new TutorialSlice());
        m_tutorialStage.Add(TutorialState.kBoss, new TutorialBoss());
        m_tutorialStage.Add(TutorialState.KSliceInGamePlay, new TutorialSliceInGamePlay());

        m_currentTutorialState = TutorialState.kInvalid;

        // Bind to game world.
        m_guideArrow = Instantiate(ResourceManager.Instance.Load<GameObject>("Prefabs/Tutorial/TutorialGuideArrow"));
        m_guideArrow.transform.SetParent(this.transform);
        m_guideFinger = Instantiate(ResourceManager.Instance.Load<GameObject>("Prefabs/Tutorial/TutorialGuideFinger"));
        m_guideFinger.transform.SetParent(this.transform);
        
        m_bossAttack = Instantiate(ResourceManager.Instance.Load<GameObject>("Prefabs/Tutorial/TutorialBossAtrtack"));
        m_bossAttack.transform.SetParent(this.transform);
        m_bossOneHand = Instantiate(ResourceManager.Instance.Load<GameObject>("Prefabs/Tutorial/TutorialOneHandAttackAvoide"));
        m_bossOneHand.transform.SetParent(this.transform);
        m_bossTwoHands = Instantiate(ResourceManager.Instance.Load<GameObject>("Prefabs/Tutorial/TutorialTwoHandsAttackAvoide"));
        m_bossTwoHands.transform.SetParent(this.transform);

        m_bossAttack.SetActive(false);
        m_guideArrow.SetActive(false);
        m_guideFinger.SetActive(false);
        m_bossOneHand.SetActive(false);
        m_bossTwoHands.SetActive(false);

        // Initialize all of tutorial phase.
        foreach (KeyValuePair<TutorialState, ITutorial> states in m_tutorialStage)
        {
            states.Value.Initialize();
        }

        CurrentTutorialInputActive = true;

        m_isLoaded = true;
    }

    /// <summary>
    /// Clear cleared tutorial phases and save them.
    /// </summary>
    public void ResetClearedTutorialStage()
    {
        UserManager.Instance.ClearedTutorialPhase.Clear();
        UserManager.Instance.SaveClearedTutorialPhase();
    }

    /// <summary>
    /// Management tutorial state.
    /// </summary>
    void Update()
    {
        if (TutorialState.kInvalid != m_currentTutorialState)
        {
            m_tutorialStage[m_currentTutorialState].Update(Time.deltaTime);
        }
    }

	/// <summary>
	/// Reset tutorial data.
	/// </summary>
	public void Reset()
    {
        if (false == m_isLoaded)
            return;

        m_bossAttack.SetActive(false);
        m_guideArrow.SetActive(false);
        m_guideFinger.SetActive(false);
        m_bossOneHand.SetActive(false);
        m_bossTwoHands.SetActive(false);

        foreach (KeyValuePair<TutorialState, ITutorial> states in m_tutorialStage)
        {
            states.Value.ReStart();
        }

        CurrentTutorialInputActive = true;

        m_currentTutorialState = TutorialState.kInvalid;
    }

    /// <summary>
    /// Start one of tutorial.
    /// </summary>
    /// <param name="phase">Starting tutorial</param>
    public void StartTutorialPhase(TutorialState phase)
    {
        // Skip already cleared tutorial phase.
        foreach(TutorialState cTutorialState in UserManager.Instance.ClearedTutorialPhase)
        {
            if (phase == cTutorialState)
                return;
        }

        // Load resources.
        if (false == m_isLoaded)
            load();

        // Call ready tutorial state.
        if (TutorialState.kInvalid != phase)
        {
            m_tutorialStage[phase].ReStart();
            m_currentTutorialState = phase;
        }
    }

    /// <summary>
    /// Set current tutorial state to kInvalid.
    /// </summary>
    public void Clear()
    {
        m_currentTutorialState = TutorialState.kInvalid;
    }

    /// <summary>
    /// TutorialState is kInvalid if player is not progress tutorial.
    /// </summary>
    /// <returns>Current tutorial state is not kInvalid</returns>
    public bool IsOnTutorial()
    {
        return !(TutorialState.kInvalid == m_currentTutorialState);
    }
}
