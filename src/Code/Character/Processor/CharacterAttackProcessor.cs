/*
 * State processor for the character's attack. Begin picks an animation and opens the attack effect
 * from the input system's current claw direction. Update waits for both the clip and the effect to
 * finish, then moves to kIdle, or to kInvalid when the input object is inactive.
 */
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class CharacterAttackProcessor : IStateProcessor
{
    private float m_attackTime;
    private ClawDirection m_currentDirection;
    private Character m_parent;
    private Animator m_animator;
    private string m_animationString;

    public CharacterAttackProcessor(Character parent)
    {
        m_parent = parent;
        m_animator = m_parent.transform.FindChild("Character").GetComponent<Animator>();
    }

    public void Begin()
    {
        m_attackTime = 0.0f;
        m_currentDirection = GameManager.Instance.gameWorld.GetInputSystem.currentDirection;
        m_animationString = string.Empty;

        switch (m_currentDirection)
        {
            // kLeft plays attack_right with effect direction 1; kRight and any other value fall
            // through to cha_attack_left with direction -1.
            case ClawDirection.kLeft:
                {
                    m_animationString = "attack_right";
                    m_parent.GetCharacterEffect.AttackOpen(1);
                    break;
                }
            case ClawDirection.kRight:
            default:
                {
                    m_animationString = "cha_attack_left";
                    m_parent.GetCharacterEffect.AttackOpen(-1);
                    break;
                }
        }

        m_animator.Play(m_animationString);
    }

    public void Update(float dt)
    {
        AnimatorStateInfo currentInfo = m_animator.GetCurrentAnimatorStateInfo(0);

        // Play takes effect on a later animator update, so until the state reports this name the
        // clip is requested again and no time is counted.
        if (!currentInfo.IsName(m_animationString))
        {
            m_animator.Play(m_animationString);
            return;
        }

        m_attackTime += dt;

        // IsAttackStop is evaluated on every counted frame; with a 0.5-second clip and
        // 0.016-second frames, the exit needs about 32 such frames.
        if (m_parent.GetCharacterEffect.IsAttackStop(dt) && m_attackTime >= currentInfo.length)
        {
            if(!GameManager.Instance.gameWorld.GetInputSystem.gameObject.activeSelf)
            {
                m_parent.StateController.ChangeState(CharacterState.kInvalid);
            }else{
                m_parent.StateController.ChangeState(CharacterState.kIdle);
            }
        }
    }

    public void End()
    {
    }

    public bool IsInterruptable()
    {
        return true;
    }
}
