/*
 * Runs the boss's victory state: Begin must run first, since it caches the animator, turns off
 * input, hides the boss and UI effects, plays the win clip and moves the character to its die
 * state. Update then keeps the win clip playing, counts down the boss's configured winTime, and
 * afterwards switches the character to its lose state.
 */
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class BossWinProcessor : IStateProcessor {
    const string m_kWinAnimationString = "boss00_win";

    float m_winTime;
    bool m_winTimeClear;

    Boss m_parent;
    Animator m_animator;

    public BossWinProcessor(Boss parent) {
        m_parent = parent;
    }

    public void Begin() {
        m_animator = m_parent.BossAnimator.GetComponent<Animator>();
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxPlayerDefeat);
        TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.gameObject.SetActive(false);

        // winTime is read from the data of the boss currently in play.
        m_winTime = TMonoSingleton<DataManager>.Instance.bossDataStorage.GetBossData(TMonoSingleton<GameManager>.Instance.GetBossID()).winTime;
        m_winTimeClear = false;

        m_animator.Play(m_kWinAnimationString);
        m_parent.GetBossEffect.DisableAllEffect();
        TMonoSingleton<UIManager>.Instance.uiEffect.DisableAll(false);

        TMonoSingleton<GameManager>.Instance.gameWorld.character.StateController.ChangeState(CharacterState.kDie);
    }
    public void Update(float dt) {
        // While another clip is playing, the win clip is forced back and the countdown pauses.
        if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName(m_kWinAnimationString)) {
            m_animator.Play(m_kWinAnimationString);
            m_parent.GetBossEffect.DisableAllEffect();

            return;
        }

        if (!m_winTimeClear) {
            m_winTime -= dt;

            if (m_winTime <= 0) {
                m_winTimeClear = true;
            }

            return;
        }

        // This runs on every frame after the countdown until the game-over effect becomes active.
        if (!TMonoSingleton<UIManager>.Instance.uiEffect.IsEffectActive(EffectState.kGameOver)) {
            TMonoSingleton<GameManager>.Instance.gameWorld.character.SetDeadType(DeadType.kBoss);
            TMonoSingleton<GameManager>.Instance.gameWorld.character.StateController.ChangeState(CharacterState.kLose);
        }
    }
    public void End() {
    }
    public bool IsInterruptable() {
        return true;
    }
}
