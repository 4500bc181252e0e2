/*
 * Plays the boss's missed attack after the player avoids it. Begin opens the miss and attack
 * effects for the current hand, shows the judgement UI, puts the character into its avoid state
 * and increments the one-hand or two-hand avoid mission. Update waits until the animator is
 * actually playing the matching miss clip, then times that clip's length. After that it hides the
 * judgement UI and returns to kIdle, and End disables all boss effects.
 */
using System.Collections.Generic;
using PelbeLor.Library;
using UnityEngine;
using PelbeLor.Library.Unity;

public class BossAttackMissProcessor : IStateProcessor
{
    private Boss m_parent;

    private Animator m_animator;
    private Dictionary<BossHandState, string> m_animationString;

    private float m_hitTime;


    public BossAttackMissProcessor(Boss parent)
    {
        m_parent = parent;

        string _prefix = "boss00_attackmiss_";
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
        m_hitTime = 0.0f;

        // The effect direction is -1 for the left hand and 1 for the right hand or both hands.
        // CurrentHand must be one of the three dictionary keys, or the animation lookup throws
        // KeyNotFoundException.
        int _effectDir = (m_parent.CurrentHand == BossHandState.kLeft) ? -1 : 1;
        m_parent.GetBossEffect.AttackMissOpen(_effectDir);
        m_parent.GetBossEffect.AttackOpen(m_parent.CurrentHand);
        m_animator.Play(m_animationString[m_parent.CurrentHand]);

        UIManager.Instance.uiEffect.EffectSetActive(EffectState.kJudgement, true, string.Empty);
        UIManager.Instance.uiEffect.SetJugementText(true);
        GameManager.Instance.gameWorld.character.StateController.ChangeState(CharacterState.kAvoid);

        string _missionKey = "BossAvoid";
        switch (m_parent.CurrentHand)
        {
            case BossHandState.kLeft:
            case BossHandState.kRight:
                _missionKey += "OneHand";
                break;
            case BossHandState.kTwoHand:
                _missionKey += "TwoHand";
                break;
        }
        MissionType _type = (MissionType)System.Enum.Parse(typeof(MissionType), _missionKey);
        GameManager.Instance.gameWorld.MissionCountDict[_type]++;
    }

    public void Update(float dt)
    {
        AnimatorStateInfo _stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

        // Frames spent before the miss clip becomes current are not counted, so the wait always
        // covers the clip's full length.
        if (!_stateInfo.IsName(m_animationString[m_parent.CurrentHand]))
        {
            // アニメーションが違ったらセットしなおす.
            m_animator.Play(m_animationString[m_parent.CurrentHand]);
            return;
        }

        m_hitTime += dt;

        if (m_hitTime >= _stateInfo.length)
        {
            UIManager.Instance.uiEffect.EffectSetActive(EffectState.kJudgement, false, string.Empty);
            m_parent.StateController.ChangeState(BossState.kIdle);
        }
    }

    public void End()
    {
        m_parent.GetBossEffect.DisableAllEffect();
    }

    public bool IsInterruptable()
    {
        return true;
    }
}
