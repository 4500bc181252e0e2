/*
 * Runs the boss tutorial as a small state machine that TutorialManager polls each frame while the
 * boss phase is current. Update reads the boss state from GameManager and moves
 * m_tutorialBossState through one-hand avoid, two-hands avoid, attack and success, showing or
 * hiding the guide objects that TutorialManager owns. Start must run before Update, because it
 * fills the list of count-effect renderers that Update sinks to sorting order -100 during the boss
 * entrance and restores later. End and QuickEnd hide every guide, return the manager to kInvalid
 * and record kBoss as cleared, so the phase is skipped when it is started again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class <c>TutorialBoss</c> guides the player through avoiding and attacking the boss.
/// </summary>
public class TutorialBoss : ITutorial
{
    private GameObject m_danger = null;
    /// <summary>
    /// Count effect renderers in the order count_bg, count_1, count_2, count_3, filled by Start;
    /// restoring them writes consecutive sorting orders in this order.
    /// </summary>
    private List<SpriteRenderer> m_countRenderer = new List<SpriteRenderer>();
    /// <summary>
    /// Sorting order read from the first count renderer before it is overwritten; zero means not
    /// yet captured. Restoring from 10 gives count_bg 10, count_1 11, count_2 12, count_3 13.
    /// </summary>
    private int m_countLayerOrder = 0;

    /// <summary>
    /// Stays kInvalid through the boss entrance and leaves it on the first boss idle.
    /// </summary>
    private TutorialBossState m_tutorialBossState = TutorialBossState.kInvalid;
    /// <summary>
    /// Also a once-only flag: Vector3.zero means the one-hand guides are not yet placed for this
    /// run.
    /// </summary>
    private Vector3 m_initBallPos = Vector3.zero;
    /// <summary>
    /// Finger position; mirrored from the ball start in the avoid step, then (0, 0.65) in the
    /// attack step.
    /// </summary>
    private Vector3 m_fingerPos = Vector3.zero;
    /// <summary>
    /// Arrow anchor and once-only flag for the two-hands guides, with Vector3.zero meaning not yet
    /// placed.
    /// </summary>
    private Vector3 m_pointPos1 = Vector3.zero;
    /// <summary>
    /// Seconds timer in the attack step: counts up after the first hit and down after the second.
    /// </summary>
    private float m_wait = 0f;
    /// <summary>
    /// Attack sub-step: 0 before the first hit, 1 after it, 2 after the second.
    /// </summary>
    private int m_bossHit = 0;
    /// <summary>
    /// Boss HP snapshot; a change against the live value marks a hit.
    /// </summary>
    private float currentBossHP = 0f;

    /// <summary>
    /// Get tutorial boss state.
    /// </summary>
    /// <return>Specific tutorial boss state</return>
    public TutorialBossState GetTutorialBossState
    {
        get { return m_tutorialBossState; }
    }

    /// <summary>
    /// Initialize this tutorial.
    /// </summary>
    public void Initialize()
    {
        // Full reset, including the captured sorting order that ReStart keeps.
        m_danger = null;
        m_countRenderer.Clear();
        m_countLayerOrder = 0;

        m_tutorialBossState = TutorialBossState.kInvalid;
        m_initBallPos = Vector3.zero;
        m_fingerPos = Vector3.zero;
        m_pointPos1 = Vector3.zero;
        m_wait = 0f;
        m_bossHit = 0;
        currentBossHP = 0f;
    }

    /// <summary>
    /// Restart this tutorial.
    /// </summary>
    public void ReStart()
    {
        // m_countLayerOrder is deliberately kept, so a restart still restores the sorting order
        // captured before the count sprites were sunk.
        m_danger = null;
        m_countRenderer.Clear();

        m_tutorialBossState = TutorialBossState.kInvalid;
        m_initBallPos = Vector3.zero;
        m_fingerPos = Vector3.zero;
        m_pointPos1 = Vector3.zero;
        m_wait = 0f;
        m_bossHit = 0;
        currentBossHP = 0f;

        // Start refills m_countRenderer, which was just cleared; without it the sorting-order
        // loops would have nothing to act on.
        Start();
    }

    /// <summary>
    /// Start this tutorial.
    /// </summary>
    public void Start()
    {
        // If this user is already past the first stage, end this tutorial.
        if (1 < GameManager.Instance.CurrrentStage)
        {
            // End records kBoss as cleared and saved, so a player past stage 1 never sees this
            // phase again.
            End();
            return;
        }

        // Walks UIEffect/Count/fx_count; the chain needs all three objects present in the scene.
        GameObject count = GameObject.Find("UIEffect");
        count = count.transform.Find("Count").gameObject;
        count = count.transform.Find("fx_count").gameObject;

        // count_bg is added first so it receives the base sorting order on restore.
        SpriteRenderer spriteRenderer = count.transform.FindChild("count_bg").gameObject.GetComponent<SpriteRenderer>();
        m_countRenderer.Add(spriteRenderer);
        spriteRenderer = count.transform.FindChild("count_1").gameObject.GetComponent<SpriteRenderer>();
        m_countRenderer.Add(spriteRenderer);
        spriteRenderer = count.transform.FindChild("count_2").gameObject.GetComponent<SpriteRenderer>();
        m_countRenderer.Add(spriteRenderer);
        spriteRenderer = count.transform.FindChild("count_3").gameObject.GetComponent<SpriteRenderer>();
        m_countRenderer.Add(spriteRenderer);

        // Input starts enabled; Update turns it off during the boss entrance.
        TutorialManager.Instance.CurrentTutorialInputActive = true;
    }

    /// <summary>
    /// TutorialBoss update.
    /// </summary>
    /// <param name="dt">Time.deltaTime</param>
    public void Update(float dt)
    {
        // Check boss appear state.
        if (TutorialBossState.kInvalid == m_tutorialBossState
            && BossState.kAppear == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState
            && 5 <= GameManager.Instance.gameWorld.GetBoss.GetBossAppearProcessorTimeIndex)
        {
            // While the boss entrance is at timeline index 5 or later, the count sprites are
            // pushed behind everything and input is turned off; the return skips every later check
            // for that frame.
            if (null != m_countRenderer)
            {
                foreach (SpriteRenderer sr in m_countRenderer)
                {
                    // Only the first renderer's order is captured, before any of them is set to
                    // -100.
                    if (0 == m_countLayerOrder)
                        m_countLayerOrder = sr.sortingOrder;
                    sr.sortingOrder = -100;
                }
            }

            // Disables input once and mirrors the change in the manager's flag.
            if (GameManager.Instance.gameWorld.GetInputSystem.gameObject.activeSelf)
            {
                GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(false);
                TutorialManager.Instance.CurrentTutorialInputActive = false;
            }

            return;
        }

        if (BossState.kIdle == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState
            && TutorialBossState.kInvalid == m_tutorialBossState)
        {
            // The first boss idle after the entrance starts the one-hand step and forces the boss
            // back to kReady without waiting.
            m_tutorialBossState = TutorialBossState.kTryOneHandAttackAvoide;
            GameManager.Instance.gameWorld.GetBoss.StateController.ChangeState(BossState.kReady, false);
            return;
        }

        if ((TutorialBossState.kTryOneHandAttackAvoide == m_tutorialBossState)
            && (BossState.kReady == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState))
        {
            // Apply input system.
            if (false == GameManager.Instance.gameWorld.GetInputSystem.gameObject.activeSelf)
            {
                // Input is turned back on for the player to try the dodge.
                GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
                TutorialManager.Instance.CurrentTutorialInputActive = true;
            }

            if (UIManager.Instance.uiEffect.IsEffectActive(EffectState.kCount))
            {
                // While the count effect is showing, the boss state controller is given a negative
                // step of twice this frame's delta.
                GameManager.Instance.gameWorld.GetBoss.StateController.Update((-Time.deltaTime * 2f));

                // Guide setup runs once per run: after m_initBallPos is set, it is no longer zero.
                if (Vector3.zero == m_initBallPos)
                {
                    TutorialManager.Instance.BossOneHand.SetActive(true);
                    TutorialManager.Instance.GuideFinger.SetActive(true);
                    TutorialManager.Instance.GuideFinger.GetComponent<Animator>().CrossFade("AvoideOneHand", 0f);
                    TutorialManager.Instance.BossOneHand.transform.position = new Vector3(0f, 0.41f, 0.0f);
                    TutorialManager.Instance.BossOneHand.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    // Places the one-hand guide one sorting step above the boss head sprite.
                    TutorialManager.Instance.BossOneHand.GetComponentInChildren<SpriteRenderer>().sortingOrder = GameObject.Find("boss00_head01").GetComponentInChildren<SpriteRenderer>().sortingOrder + 1;
                    TutorialManager.Instance.GuideFinger.GetComponentInChildren<SpriteRenderer>().sortingOrder = GameObject.Find("cha_head00").GetComponentInChildren<SpriteRenderer>().sortingOrder + 1;

                    // Ball start position from the character, used to place the finger.
                    m_initBallPos = GameManager.Instance.gameWorld.character.GetBall.InitBallPos;

                    // The finger goes to the mirror image of the ball start, lowered by half the
                    // finger sprite's height: ball (1.2, -2, 0) with a finger 0.8 tall gives
                    // (-1.2, -2.4, 0).
                    m_fingerPos = m_initBallPos;
                    m_fingerPos.x = m_fingerPos.x * -1f;
                    m_fingerPos.y -= TutorialManager.Instance.GuideFinger.GetComponentInChildren<SpriteRenderer>().bounds.size.y / 2f;
                    TutorialManager.Instance.GuideFinger.transform.position = m_fingerPos;
                }
            }
        }

        // Attack miss => disable input system.
        if ((TutorialBossState.kTryOneHandAttackAvoide == m_tutorialBossState)
            && (BossState.kAttackMiss == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState))
        {
            // A missed boss attack disables input once; the return applies only on the frame input
            // was actually turned off.
            if (GameManager.Instance.gameWorld.GetInputSystem.gameObject.activeSelf)
            {
                GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(false);
                TutorialManager.Instance.CurrentTutorialInputActive = false;

                return;
            }
        }

        // Check attack miss state and transit two hands attack avoide state
        if ((TutorialBossState.kTryOneHandAttackAvoide == m_tutorialBossState)
            && (BossState.kIdle == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState))
        {
            // The boss returning to idle after the one-hand attack moves to the two-hands step,
            // hides the one-hand guides and forces the boss to kReady again.
            m_tutorialBossState = TutorialBossState.kTryTwoHandsAttackAvoide;

            TutorialManager.Instance.GuideFinger.GetComponent<Animator>().CrossFade("Stop", 0f);
            TutorialManager.Instance.BossOneHand.SetActive(false);
            TutorialManager.Instance.GuideFinger.SetActive(false);

            GameManager.Instance.gameWorld.GetBoss.StateController.ChangeState(BossState.kReady, false);
        }


        // Check two hands attack avoide state.
        if ((TutorialBossState.kTryTwoHandsAttackAvoide == m_tutorialBossState)
            && (BossState.kReady == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState))
        {
            // Apply input system.
            if (false == GameManager.Instance.gameWorld.GetInputSystem.gameObject.activeSelf)
            {
                // Input is re-enabled for the two-hands attempt.
                GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
                TutorialManager.Instance.CurrentTutorialInputActive = true;
            }

            // Count effect active.
            if (UIManager.Instance.uiEffect.IsEffectActive(EffectState.kCount))
            {
                // Same negative step as the one-hand step, applied while the count effect shows.
                GameManager.Instance.gameWorld.GetBoss.StateController.Update((-Time.deltaTime * 2f));

                if (Vector3.zero == m_pointPos1)
                {
                    // Runs once, guarded by m_pointPos1 becoming non-zero.
                    TutorialManager.Instance.GuideFinger.SetActive(true);
                    TutorialManager.Instance.GuideArrow.SetActive(true);
                    // The arrow is drawn one sorting step below the character head sprite.
                    TutorialManager.Instance.GuideArrow.GetComponentInChildren<SpriteRenderer>().sortingOrder = GameObject.Find("cha_head00").GetComponentInChildren<SpriteRenderer>().sortingOrder - 1;
                    TutorialManager.Instance.GuideArrow.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                    TutorialManager.Instance.GuideArrow.transform.eulerAngles = new Vector3(0f, 0f, -45f);
                    // The arrow points at the bomb object of PointList entry 6 and sits 0.4 below
                    // it, tilted -45 degrees.
                    m_pointPos1 = GameManager.Instance.gameWorld.character.GetPoint.PointList[6].BombGameObject.transform.position;
                    TutorialManager.Instance.GuideArrow.transform.position = new Vector3(m_pointPos1.x, m_pointPos1.y - 0.4f, m_pointPos1.z);
                    TutorialManager.Instance.GuideFinger.GetComponent<Animator>().CrossFade("AvoideTwoHand", 0f);
                }
            }
        }

        // Attack miss => hide guides.
        if ((BossState.kAttackMiss == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState)
            && (TutorialBossState.kTryTwoHandsAttackAvoide == m_tutorialBossState))
        {
            // On the miss the finger animation stops and the arrow and two-hands guide are hidden;
            // GuideFinger stays active until the attack step moves it.
            TutorialManager.Instance.GuideFinger.GetComponent<Animator>().CrossFade("Stop", 0f);
            TutorialManager.Instance.GuideArrow.SetActive(false);
            TutorialManager.Instance.BossTwoHands.SetActive(false);
        }

        // Check attack miss state and transit attack state
        if ((TutorialBossState.kTryTwoHandsAttackAvoide == m_tutorialBossState)
            && (BossState.kIdle == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState))
        {
            // Idle after the two-hands attack starts the attack step: the attack guide is drawn
            // above the boss head, the finger moves to (0, 0.65) and the HP snapshot is taken for
            // hit detection.
            m_tutorialBossState = TutorialBossState.kTryAttack;

            TutorialManager.Instance.BossAttack.SetActive(true);
            TutorialManager.Instance.BossAttack.GetComponentInChildren<SpriteRenderer>().sortingOrder = GameObject.Find("boss00_head00").GetComponentInChildren<SpriteRenderer>().sortingOrder + 1;
            TutorialManager.Instance.GuideFinger.transform.position = new Vector3(0f, 0.65f, 0f);
            m_fingerPos.x = 0f;
            m_fingerPos.y = 0.65f;
            m_bossHit = 0;
            currentBossHP = GameManager.Instance.gameWorld.GetBoss.GetBossHP;

            // The count sprites get their captured sorting order back here, ahead of the attack
            // step.
            int temp = m_countLayerOrder;
            foreach (SpriteRenderer sr in m_countRenderer)
            {
                sr.sortingOrder = temp;
                temp++;
            }
        }

        if ((TutorialBossState.kTryAttack == m_tutorialBossState)
           && (BossState.kIdle == GameManager.Instance.gameWorld.GetBoss.StateController.CurrentState))
        {
            if (0 == m_bossHit)
            {
                // Any HP change counts as the first hit; the new HP becomes the next baseline.
                if (GameManager.Instance.gameWorld.GetBoss.GetBossHP != currentBossHP)
                {
                    m_wait = 0f;
                    m_bossHit++;
                    currentBossHP = GameManager.Instance.gameWorld.GetBoss.GetBossHP;
                    return;
                }

                TutorialManager.Instance.GuideFinger.GetComponent<Animator>().CrossFade("Attack1", 0f);
                // Until the first hit the boss controller gets a negative step of five times the
                // frame delta.
                GameManager.Instance.gameWorld.GetBoss.StateController.Update((-Time.deltaTime * 5f));
            }
            else if (1 == m_bossHit)
            {
                // The second hit needs HP below the first-hit snapshot and more than one second
                // since the first hit.
                if (currentBossHP > GameManager.Instance.gameWorld.GetBoss.GetBossHP
                    && 1f < m_wait)
                {
                    m_wait = 0f;
                    m_bossHit++;
                    return;
                }

                TutorialManager.Instance.GuideFinger.GetComponent<Animator>().CrossFade("Attack2", 0f);
                // m_wait started at 0 on the first hit and grows by dt each frame here.
                m_wait = m_wait + dt;

                // Quickest this tutorial
                if (20f > GameManager.Instance.gameWorld.GetBoss.GetBossHP)
                    QuickEnd();
                else if (1f < m_wait)
                {
                    // After one second without a second hit, the boss is held with the same
                    // negative step and input is re-enabled.
                    GameManager.Instance.gameWorld.GetBoss.StateController.Update((-Time.deltaTime * 5f));

                    if (false == GameManager.Instance.gameWorld.GetInputSystem.gameObject.activeSelf)
                    {
                        GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
                        TutorialManager.Instance.CurrentTutorialInputActive = true;
                    }
                }


            }
            else if (2 == m_bossHit)
            {
                // After the second hit both attack guides are hidden.
                TutorialManager.Instance.BossAttack.SetActive(false);
                TutorialManager.Instance.GuideFinger.SetActive(false);

                // m_wait counts down from 0, so success waits just over one second: at dt 0.0167
                // that is about 61 frames.
                m_wait = m_wait - dt;

                // Quickest this tutorial
                if (20f > GameManager.Instance.gameWorld.GetBoss.GetBossHP)
                    QuickEnd();

                if (-1f > m_wait)
                {
                    // Success forces the boss to kReady; the next block restores the count sprites
                    // and calls End in the same frame.
                    m_tutorialBossState = TutorialBossState.kSuccessAttack;
                    GameManager.Instance.gameWorld.GetBoss.StateController.ChangeState(BossState.kReady, false);
                }
            }
        }

        if (TutorialBossState.kSuccessAttack == m_tutorialBossState)
        {
            // Writes the captured sorting orders back to the count sprites before End.
            int temp = m_countLayerOrder;
            foreach(SpriteRenderer sr in m_countRenderer)
            {
                sr.sortingOrder = temp;
                temp++;
            }
            End();
        }
    }

    /// <summary>
    /// End this tutorial and save it as cleared.
    /// </summary>
    public void End()
    {
        // Each guide is hidden only if active, so End also works when Start ended the phase before
        // any guide was shown.
        if (TutorialManager.Instance.GuideArrow.activeSelf) TutorialManager.Instance.GuideArrow.SetActive(false);
        if (TutorialManager.Instance.GuideFinger.activeSelf) TutorialManager.Instance.GuideFinger.SetActive(false);
        if (TutorialManager.Instance.BossOneHand.activeSelf) TutorialManager.Instance.BossOneHand.SetActive(false);
        if (TutorialManager.Instance.BossTwoHands.activeSelf) TutorialManager.Instance.BossTwoHands.SetActive(false);
        if (TutorialManager.Instance.BossAttack.activeSelf) TutorialManager.Instance.BossAttack.SetActive(false);

        // Tutorial state.
        TutorialManager.Instance.CurrentTutorialState = TutorialState.kInvalid;

        // Cleared tutorial state.
        UserManager.Instance.ClearedTutorialPhase.Add(TutorialState.kBoss);
        // Saving makes StartTutorialPhase skip kBoss from now on.
        UserManager.Instance.SaveClearedTutorialPhase();
    }

    /// <summary>
    /// End this tutorial early and save it as cleared.
    /// </summary>
    public void QuickEnd()
    {
        // Early exit when boss HP drops below 20: restores the count sprites, hides guides, forces
        // the boss ready, then clears the manager's state so this Update stops being polled.
        int temp = m_countLayerOrder;
        foreach (SpriteRenderer sr in m_countRenderer)
        {
            sr.sortingOrder = temp;
            temp++;
        }
        if (TutorialManager.Instance.GuideArrow.activeSelf) TutorialManager.Instance.GuideArrow.SetActive(false);
        if (TutorialManager.Instance.GuideFinger.activeSelf) TutorialManager.Instance.GuideFinger.SetActive(false);
        if (TutorialManager.Instance.BossOneHand.activeSelf) TutorialManager.Instance.BossOneHand.SetActive(false);
        if (TutorialManager.Instance.BossTwoHands.activeSelf) TutorialManager.Instance.BossTwoHands.SetActive(false);
        if (TutorialManager.Instance.BossAttack.activeSelf) TutorialManager.Instance.BossAttack.SetActive(false);

        // The boss leaves whatever state the tutorial was holding it in.
        GameManager.Instance.gameWorld.GetBoss.StateController.ChangeState(BossState.kReady, false);

        // Turn off tutorial environment.
        TutorialManager.Instance.Clear();

        // Cleared tutorial state.
        UserManager.Instance.ClearedTutorialPhase.Add(TutorialState.kBoss);
        // Saves kBoss as cleared, the same as End.
        UserManager.Instance.SaveClearedTutorialPhase();
    }
}
