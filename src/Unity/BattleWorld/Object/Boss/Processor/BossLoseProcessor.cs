/*
 * Runs the boss's defeat. Begin plays a death animation for the current claw direction and
 * disables the boss effects; for a current user boss, it also starts a screenshot and marks the
 * boss cleared. Update repeats that setup until the animator reports the death state. It then
 * waits the clip's length before hiding the boss image, clearing UI effects, putting the character
 * into kWin and the boss into kInvalid. End deactivates the boss object.
 */
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class BossLoseProcessor : IStateProcessor {

    float m_loseTime;
    string m_animationString;

    Boss m_parent;
    Animator m_animator;

    public BossLoseProcessor(Boss parent) {
        m_parent = parent;
    }

    public void Begin() {
        m_animator = m_parent.BossAnimator.GetComponent<Animator>();
        m_loseTime = 0;

        switch (TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.currentDirection) {
            case ClawDirection.kLeft:
                m_animationString = "boss00_die_left";
                break;
            case ClawDirection.kRight:
                m_animationString = "boss00_die_right";
                break;
            // Any direction other than right, including none, uses the left death animation.
            default:
                m_animationString = "boss00_die_left";
                break;
        }

        m_animator.Play(m_animationString);

        if(TMonoSingleton<GameManager>.Instance.IsCurrentUserBoss) {
            TMonoSingleton<UserBossManager>.Instance.startScreenShot(TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.currentDirection);
            TMonoSingleton<GameManager>.Instance.setClearBoss();
        }

        m_parent.GetBossEffect.DisableAllEffect();
    }
    public void Update(float dt) {
        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);

        if (!info.IsName(m_animationString)) {
            m_animator.Play(m_animationString);

            // This block runs every frame until the death state is current, so the screenshot and
            // clear calls can repeat.
            if (TMonoSingleton<GameManager>.Instance.IsCurrentUserBoss) {
                TMonoSingleton<UserBossManager>.Instance.startScreenShot(TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.currentDirection);
                TMonoSingleton<GameManager>.Instance.setClearBoss();
            }

            m_parent.GetBossEffect.DisableAllEffect();

            return;
        }

        m_loseTime += dt;

        // With a 2 s death clip, the win transition happens about 2 s after the death state first
        // becomes current.
        if (m_loseTime >= info.length) {
            m_parent.SetBossImgActive(false);
            TMonoSingleton<UIManager>.Instance.uiEffect.DisableAll(false);
            TMonoSingleton<GameManager>.Instance.gameWorld.character.StateController.ChangeState(CharacterState.kWin);

            m_parent.StateController.ChangeState(BossState.kInvalid);
        }
    }
    public void End() {
        m_parent.gameObject.SetActive(false);
    }
    public bool IsInterruptable() {
        return true;
    }
}
