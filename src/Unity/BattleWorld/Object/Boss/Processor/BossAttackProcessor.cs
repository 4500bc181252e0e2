/*
 * Plays a landed boss attack. Begin takes time from the battle clock, opens the attack effect and
 * judgement UI, plays the hand's attack clip and puts the character into its hit state. Update
 * counts down the boss data's attackMotionTime, then moves to kWin if the clock has run out, or
 * back to kIdle otherwise. End closes the attack effect.
 */
using System.Collections.Generic;
using PelbeLor.Library;
using UnityEngine;
using PelbeLor.Library.Unity;

public class BossAttackProcessor : IStateProcessor
{
    private Boss m_parent;

    private Animator m_animator;
    private float m_attackMotionTime;
    private Dictionary<BossHandState, string> m_animationString;


    public BossAttackProcessor(Boss parent)
    {
        m_parent = parent;

        string _prefix = "boss00_attack_";
        string _left = _prefix + "left";
        string _right = _prefix + "right";
        string _two = _prefix + "twohand";

        m_animationString = new Dictionary<BossHandState, string>();
        m_animationString.Add(BossHandState.kLeft, _left);
        m_animationString.Add(BossHandState.kRight, _right);
        m_animationString.Add(BossHandState.kTwoHand, _two);
    }

    public void Begin()
    {
        m_animator = m_parent.BossAnimator.GetComponent<Animator>();
		// The penalty is attack power minus the damage bonus, e.g. power 5 with bonus 2 removes 3
		// from the clock.
		GameManager.Instance.gameWorld.AddTime(-(m_parent.AttackPower - GameStatManager.Instance.BoosDamageBonus));
        m_attackMotionTime = DataManager.Instance.bossDataStorage.GetBossData(GameManager.Instance.GetBossID()).attackMotionTime;

        m_parent.GetBossEffect.AttackOpen(m_parent.CurrentHand);

        UIManager.Instance.uiEffect.EffectSetActive(EffectState.kJudgement, true, string.Empty);
        UIManager.Instance.uiEffect.SetJugementText(false);

        m_animator.Play(m_animationString[m_parent.CurrentHand]);

        GameManager.Instance.gameWorld.character.SetHitState();
    }

    public void Update(float dt)
    {
        m_attackMotionTime -= dt;

        // The clock is checked only after the motion time ends, so the win state waits for the
        // attack animation.
        if (m_attackMotionTime <= 0.0f)
        {
            if (GameManager.Instance.gameWorld.GetTime <= 0.0f)
            {
                m_parent.StateController.ChangeState(BossState.kWin);
            }
            else
            {
                m_parent.StateController.ChangeState(BossState.kIdle);
            }            
        }
    }

    public void End()
    {
        m_parent.GetBossEffect.AttackClose();
    }

    public bool IsInterruptable()
    {
        return true;
    }
}
