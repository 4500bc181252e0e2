/*
 * Plays the boss entrance as a timed sequence of phases. Begin records each sprite renderer's
 * sorting order, derives seven phase end times from the boss data's appearTime, and computes three
 * horizontal speeds. Update advances a phase index when the elapsed time reaches the next end
 * time, and the private update switches on that index. The phases move the boss out from behind
 * the left trees, trigger the surprise and talk UI, retreat, re-enter from off-screen at full
 * scale and land in place. After the last phase it marks the UI angry and changes the parent to
 * kIdle; End restores the recorded sorting orders.
 */
using System.Collections;
using System.Collections.Generic;
using PelbeLor.Library;
using UnityEngine;
using PelbeLor.Library.Unity;

public class BossAppearProcessor : IStateProcessor
{
    private Boss m_parent;

    private const string m_kAppearAnimationString = "boss00_out_left";
    private const string m_kIdleAnimationString = "boss00_idle";

    private float m_time;
    private float[] m_hitTime;
    private float[] m_speed;
    private int m_timeIndex;
    private int m_speedIndex;
    private bool m_isAppear;
    private int m_preModelId;

    private Animator m_animator;
    /// <summary>モデルの親の位置.</summary>
    private Vector3 m_startAppearPos;
    /// <summary>モデルの親の止まる位置.</summary>
    private Vector3 m_startAppearStopPos;

    /// <summary>モデルの親の最終的の位置.</summary>
    private Vector3 m_lastAppearPos;
    /// <summary>モデルの親の最終的の止まる位置.</summary>
    private Vector3 m_lastAppearStopPos;

    /// <summary>ボス親最初のScale.</summary>
    private Vector3 m_startAppearScale;
    /// <summary>ボス親最後のScale.</summary>
    private Vector3 m_lastAppearScale;

    /// <summary>ボスキャラに対する最初のOrder値.</summary>
    private int m_startAppearOrder;
    /// <summary>ボスキャラに対する最後のOrder値.</summary>
    private int m_lastAppearOrder;

    /// <summary>初期のBossModelOrderのリスト</summary>
    private List<int> m_initBossOrderList;
    /// <summary>ボスキャラのすべてのSpriteRendererの取得</summary>
    private SpriteRenderer[] m_spriteRenderer;


    /// <summary>
    /// Positions come from the NewBackground scene object. The entry point is midway between left
    /// trees 03 and 04, the first stop takes its x from tree 00, and the sorting offsets come from
    /// the leaves of trees 01 and 05. The final stop and scale are the boss's position and scale at
    /// construction. The final entry x is 1.2 times the negated world x of the screen's top-right
    /// corner, e.g. a corner at x 5 gives -6.
    /// </summary>
    public BossAppearProcessor(Boss parent)
    {
        m_parent = parent;

        GameObject _backGround = GameObject.Find("NewBackground");
        Transform _left = _backGround.transform.FindChild("Tree/Left");

        m_startAppearPos = (_left.FindChild("03").position + _left.FindChild("04").position) / 2.0f;
        m_startAppearStopPos = m_startAppearPos;
        m_startAppearStopPos.x = _left.FindChild("00").position.x;

        m_startAppearOrder = _left.FindChild("01/Leaf").GetComponent<SpriteRenderer>().sortingOrder;
        m_lastAppearOrder = _left.FindChild("05/Leaf").GetComponent<SpriteRenderer>().sortingOrder;

        Vector3 _screenPos = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight, 0.0f));
        m_lastAppearStopPos = m_parent.transform.position;
        m_lastAppearPos = m_lastAppearStopPos;
        m_lastAppearPos.x = (_screenPos.x * -1.0f) * 1.2f;

        m_startAppearScale = new Vector3(0.3f, 0.3f, 0.3f);
        m_lastAppearScale = m_parent.transform.localScale;

        m_initBossOrderList = new List<int>();

        m_preModelId = 0;
    }

    /// <summary>
    /// BossAppear状態の時間リスト.
    /// </summary>
    public int GetTimeIndex
    {
        get { return m_timeIndex; }
    }

    public void Begin()
    {
        m_animator = m_parent.BossAnimator;

        m_spriteRenderer = m_parent.ChildSpriteRenderers;

        // ModelOrder_List reset.
        m_initBossOrderList.Clear();
        for (int i = 0; i < m_spriteRenderer.Length; i++)
        {
            m_initBossOrderList.Add(m_spriteRenderer[i].sortingOrder);
        }
        m_parent.SetBossOrderList(m_initBossOrderList);

        // Example with appearTime 10: the phases end at 0.5, 6, 6.5, 7, 9, 9.5 and 11 seconds.
        m_hitTime = new float[7];

        SoundManager.Instance.PlaySound(SoundType.kFxBossAppear, false);
        m_parent.SetBossImgActive(true);

        float _appearTime = DataManager.Instance.bossDataStorage.GetBossData(GameManager.Instance.GetBossID()).appearTime;
        m_hitTime[0] = _appearTime * 0.05f;
        m_hitTime[1] = _appearTime * 0.6f;
        m_hitTime[2] = _appearTime * 0.65f;
        m_hitTime[3] = _appearTime * 0.7f;
        m_hitTime[4] = _appearTime * 0.9f;
        m_hitTime[5] = _appearTime * 0.95f;
        m_hitTime[6] = _appearTime + 1.0f;

        m_speed = new float[3];
        // speed[0] covers the entry-to-stop distance in phase 0's length, and speed[1] reverses
        // it. Phase 3 also lasts 5% of appearTime, so the boss walks back to its entry x. speed[2]
        // covers the final distance in 5% of appearTime, which matches phase 5 (90% to 95%).
        m_speed[0] = (m_startAppearStopPos.x - m_startAppearPos.x) / m_hitTime[0];
        m_speed[1] = -1.0f * m_speed[0];
        m_speed[2] = (m_lastAppearStopPos.x - m_lastAppearPos.x) / (m_hitTime[3] - m_hitTime[2]);

        m_time = 0;
        m_timeIndex = 0;
        m_speedIndex = 0;
        m_isAppear = false;

        m_animator.Play(m_kAppearAnimationString);
    }

    private IEnumerator startAnimation()
    {
        yield return new WaitForEndOfFrame();
    }

    public void Update(float dt)
    {
        m_time += dt;

        // At most one phase advances per call. Time is clamped to the boundary, so any overshoot
        // is not carried into the next phase.
        if (m_time >= m_hitTime[m_timeIndex])
        {
            m_time = m_hitTime[m_timeIndex];
            ++m_timeIndex;
        }

        this.update(dt);
    }

    private void update(float _dt)
    {
        switch (m_timeIndex)
        {
            // m_isAppear acts as a one-shot flag that flips on the first frame of phases 0, 1, 3,
            // 5 and 6, so each set-up block runs once per phase.
            case 0:
                if (!m_isAppear)
                {
                    m_isAppear = true;

                    this.setBossOrder(m_startAppearOrder);
                    m_preModelId = m_parent.BossModelId;

                    m_parent.transform.position = m_startAppearPos;
                    m_parent.transform.localScale = m_startAppearScale;
                    m_animator.Play(m_kAppearAnimationString);
                }
                this.move(m_speed[m_speedIndex], _dt);
                break;

            // The boss talk opens only once the surprise effect has closed, and phase 2 closes it
            // again.
            case 1:
                if (m_isAppear)
                {
                    UIManager.Instance.uiGame.GetUIBossBar.Close();
                    UIManager.Instance.uiGame.GetUIBossState.Open(m_parent.BossFaceIcon);

                    m_parent.GetBossEffect.SupriseOpen();
                    GameManager.Instance.gameWorld.character.GetCharacterEffect.CharacterEffectSetActive(CharacterEffectState.kSuprise, true);

                    m_isAppear = false;
                }

                // 煙が消えたら
                if (!m_parent.GetBossEffect.IsSupriseOpen())
                {
                    // ボス会話をSetActive(true)
                    UIManager.Instance.uiGame.OpenBossTalk();
                }
                break;

            case 2:          
                  UIManager.Instance.uiGame.CloseBossTalk();
                  break;

            // Snaps to the first stop, then moves back toward the entry point using speed[1].
            case 3:
                if (!m_isAppear)
                {
                    ++m_speedIndex;
                    m_isAppear = true;

                    m_parent.transform.position = m_startAppearStopPos;

                    
                    m_animator.Play(m_kIdleAnimationString);
                }

                this.move(m_speed[m_speedIndex], _dt);
                break;
            case 4:
                break;
            // Jumps to the off-screen final entry point with the final scale and sorting offset,
            // then walks in at speed[2].
            case 5:
                if (m_isAppear)
                {
                    ++m_speedIndex;
                    m_isAppear = false;

                    this.setBossOrder(m_lastAppearOrder);

                    m_parent.transform.position = m_lastAppearPos;
                    m_parent.transform.localScale = m_lastAppearScale;
                }
                this.move(m_speed[m_speedIndex], _dt);
                break;

            // Lands exactly at the final stop, shakes and shows the battle result effect. The rich
            // boss effect is added when the face icon is 5.
            case 6:
                if (!m_isAppear)
                {
                    iTween.ShakePosition(m_parent.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 0.1f);
                    m_animator.Play(m_kIdleAnimationString);
                    m_parent.HitAct(false);

                    m_parent.transform.position = m_lastAppearStopPos;

                    UIManager.Instance.uiEffect.EffectSetActive(EffectState.kResult, true, string.Empty);
                    UIManager.Instance.uiEffect.SetResult("battle");

                    // resultのリッチボス演出.
                    if (m_parent.BossFaceIcon == 5)
                    {
                        UIManager.Instance.uiEffect.SetRichBossEffectActive(true);
                    }
                    m_isAppear = true;
                }
                break;
            // Index 7, reached at appearTime + 1 seconds, ends the sequence.
            default:
                UIManager.Instance.uiGame.GetUIBossState.SetBossAngry();
                UIManager.Instance.uiEffect.EffectSetActive(EffectState.kResult, false, string.Empty);
                m_parent.StateController.ChangeState(BossState.kIdle);
                break;
        }
    }


    /// <summary>
    /// Moves along x only, by speed times the frame time.
    /// </summary>
    private void move(float speed, float _dt)
    {
        Vector3 pos = m_parent.transform.position;

        pos.x += speed * _dt;

        m_parent.transform.position = pos;
    }


    /// <summary>
    /// ボスの各SpriteRendererに初期Orderと指定値の和を設定.
    /// </summary>
    /// <param name="order">Order.</param>
    private void setBossOrder(int order)
    {

        // Offsets are applied to the orders recorded in Begin, so repeated calls do not
        // accumulate.
        for (int i = 0; i < m_spriteRenderer.Length; i++)
        {
            m_spriteRenderer[i].sortingOrder = m_initBossOrderList[i] + order;
        }
    }

    /// <summary>
    /// An offset of 0 puts back the orders recorded in Begin.
    /// </summary>
    public void End()
    {
        this.setBossOrder(0);
        UIManager.Instance.uiEffect.SetRichBossEffectActive(false);
    }

    public bool IsInterruptable()
    {
        return true;
    }
}
