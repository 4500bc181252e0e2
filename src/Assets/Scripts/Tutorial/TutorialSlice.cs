using UnityEngine;

/// <summary>
/// Class <c>TutorialSlice</c> teaches slicing on the first play: one salmon is held at the top of its leap
/// with the guide finger beside it until the player slices it.
/// </summary>
public class TutorialSlice : ITutorial
{
    private EnemyBase m_fish = null;
    private bool m_isFishHold = false;

    /// <summary>
    /// The tutorial fish is held still in the air (EnemyBase stops rotating it).
    /// </summary>
    public bool GetFishObjectHold
    {
        get { return m_isFishHold; }
    }

    /// <summary>
    /// Initialize this tutorial.
    /// </summary>
    public void Initialize()
    {
        m_fish = null;
        m_isFishHold = false;
    }

    /// <summary>
    /// Restart this tutorial.
    /// </summary>
    public void ReStart()
    {
        Initialize();
    }

    /// <summary>
    /// TutorialSlice update.
    /// </summary>
    /// <param name="dt">Time.deltaTime</param>
    public void Update(float dt)
    {
        // Wait for the Ready-Go effect.
        if (UIManager.Instance.uiStandy.gameObject.activeSelf)
            return;

        // Throw one salmon.
        if (null == m_fish)
        {
            m_fish = GameManager.Instance.gameWorld.Spawn(SpawnType.kRed)[0];
            return;
        }

        // Hold it in the middle of the screen (or at the top of its leap) and let the player slice it.
        if (!m_isFishHold && !m_fish.GetSlached() && (m_fish.transform.position.y >= 0f || m_fish.CheckDrop()))
        {
            m_isFishHold = true;
            m_fish.GetRigidbody.velocity = Vector2.zero;
            m_fish.GetRigidbody.gravityScale = 0f;

            TutorialManager.Instance.GuideFinger.SetActive(true);
            TutorialManager.Instance.GuideFinger.transform.position = m_fish.transform.position;
            TutorialManager.Instance.GuideFinger.GetComponent<Animator>().CrossFade("Attack1", 0f);

            GameManager.Instance.gameWorld.IsGaming = true;
            if (TutorialManager.Instance.CurrentTutorialInputActive)
                GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
            return;
        }

        if (m_isFishHold && m_fish.GetSlached())
            End();
    }

    /// <summary>
    /// End this tutorial and save it as cleared.
    /// </summary>
    public void End()
    {
        m_isFishHold = false;
        TutorialManager.Instance.GuideFinger.SetActive(false);

        GameManager.Instance.gameWorld.IsGaming = true;

        // Tutorial state.
        TutorialManager.Instance.CurrentTutorialState = TutorialState.kInvalid;

        // Cleared tutorial state.
        UserManager.Instance.ClearedTutorialPhase.Add(TutorialState.kSlice);
        UserManager.Instance.SaveClearedTutorialPhase();
    }
}
