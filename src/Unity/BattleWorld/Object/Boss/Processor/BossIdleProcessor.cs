/*
 * Runs the boss's idle state. Begin plays the idle animation, registers Hit as the boss's hit
 * callback, enables hitting, and starts the hit UI effect with a randomly chosen standby time.
 * Update advances that effect and counts the standby time down, switching to kReady when it
 * reaches zero. Until then, each hit plays a hit animation through once and then returns to idle.
 * End unregisters the callback and hides the effect.
 */
using UnityEngine;
using System;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class BossIdleProcessor : IStateProcessor {

    const string m_kIdleanimationString = "boss00_idle";

    float m_hitTime;
    float m_attackStanbyTime;

    bool m_hit;

    Boss m_parent;
    Animator m_animator;

    string m_hitAnimationString;
    /// <summary>
    /// Records the side of the last hit that had no left or right claw direction, so such hits
    /// alternate, starting with left.
    /// </summary>
    string m_lastTouchHitWay = "boss00_hit_right";

    public BossIdleProcessor(Boss parent) {
        m_parent = parent;
    }

    public void Begin() {
        m_animator = m_parent.BossAnimator;
        m_attackStanbyTime = GetAttackStandbyTime();

        m_animator.Play(m_kIdleanimationString);

        m_parent.SetHitCallback = new VoidCallback(Hit);
        m_parent.HitAct(true);

        m_hit = false;

        TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kHit, true, string.Empty);
        TMonoSingleton<UIManager>.Instance.uiEffect.GetEffectInfo(EffectState.kHit).SetHitTime(m_attackStanbyTime);
    }
    public void Update(float dt) {
        TMonoSingleton<UIManager>.Instance.uiEffect.GetEffectInfo(EffectState.kHit).Update(dt);

        if (TMonoSingleton<UIManager>.Instance.uiEffect.GetEffectInfo(EffectState.kHit).IsHit()) {
            TMonoSingleton<UIManager>.Instance.uiEffect.GetEffectInfo(EffectState.kHit).NextAnimation();
        }

        m_attackStanbyTime -= dt;
        // The countdown is checked before the hit animation, so the state changes even while a hit
        // is still playing.
        if (m_attackStanbyTime <= 0) {
            m_parent.StateController.ChangeState(BossState.kReady);
        } else {
            if (m_hit) {
                AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);

                m_animator.Play(m_hitAnimationString);

                // Play takes effect on the animator's next update, so the hit timer only starts
                // once the hit state is reported as current.
                if (!info.IsName(m_hitAnimationString)) {
                    return;
                }

                m_hitTime += dt;
                
                // Compares against the state's length in seconds. With a 0.5 s clip and 0.02 s
                // frames, the animation returns to idle after about 25 frames.
                if (m_hitTime >= info.length) {
                    m_animator.Play(m_kIdleanimationString);
                    m_hit = false;
                    m_hitTime = 0;
                }
            }
        }
    }
    public void End() {
        m_parent.HitAct(false);
        m_parent.SetHitCallback = null;
        TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kHit, false, string.Empty);
    }
    public bool IsInterruptable() {
        return true;
    }

    public float GetAttackStandbyTime() {
        float[] attackPeriod = TMonoSingleton<DataManager>.Instance.bossDataStorage.GetBossData(TMonoSingleton<GameManager>.Instance.GetBossID()).attackPeriod;
        // Random.Range with int arguments excludes the upper bound, so every entry of attackPeriod
        // is equally likely.
        int index = UnityEngine.Random.Range(0, attackPeriod.Length);

        return attackPeriod[index];
    }

    public void Hit() {
        switch (TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.currentDirection) {
            case ClawDirection.kLeft:
                m_hitAnimationString = "boss00_hit_left";
                break;
            case ClawDirection.kRight:
                m_hitAnimationString = "boss00_hit_right";
                break;
            default:
                if(m_lastTouchHitWay == "boss00_hit_right") {
                    m_hitAnimationString = "boss00_hit_left";
                    m_lastTouchHitWay = "boss00_hit_left";
                } else {
                    m_hitAnimationString = "boss00_hit_right";
                    m_lastTouchHitWay = "boss00_hit_right";
                }
                break;
        }

        m_animator.Play(m_hitAnimationString);
        TMonoSingleton<GameManager>.Instance.gameWorld.GetBossBonus();
        // Resetting the timer means a new hit restarts the timing of the hit animation.
        m_hit = true;
        m_hitTime = 0;
    }
}
