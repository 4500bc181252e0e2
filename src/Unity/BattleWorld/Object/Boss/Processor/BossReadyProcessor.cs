/*
 * Runs the boss's ready state before an attack. Begin takes the countdown from defenceTime for two
 * hands or avoidTime otherwise, shows the danger effect and plays the ready animation for the
 * current hand. Update waits 1.5 s. On the first frame after that, it swaps the danger effect for
 * the count effect and shows either the point or a ball created in the hand's direction. Later
 * frames show the remaining time and switch to kAttack once it runs out. End removes the ball, the
 * point and the count effect.
 */
using UnityEngine;
using System.Collections.Generic;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class BossReadyProcessor : IStateProcessor {
    float m_hitTime;
    float m_elapsedTime;

    Boss m_parent;
    Animator m_animator;

    Dictionary<BossHandState, string> m_animationString;

    int m_dir;

    public BossReadyProcessor(Boss parent) {
        m_parent = parent;

        // The dictionary keys map to boss00_ready02_left, boss00_ready02_right and
        // boss00_ready_twohand.
        string kAnimationString = "boss00_ready";

        string kLeftAnimationString = kAnimationString + "02_left";
        string kRightAnimationString = kAnimationString + "02_right";
        string kTwoAnimationString = kAnimationString + "_twohand";

        
        m_animationString = new Dictionary<BossHandState, string>();

        m_animationString.Add(BossHandState.kLeft, kLeftAnimationString);
        m_animationString.Add(BossHandState.kRight, kRightAnimationString);
        m_animationString.Add(BossHandState.kTwoHand, kTwoAnimationString);
    }

    public void Begin() {
        m_animator = m_parent.BossAnimator.GetComponent<Animator>();

        m_hitTime = (m_parent.GetHand() == BossHandState.kTwoHand) ? TMonoSingleton<DataManager>.Instance.bossDataStorage.GetBossData(TMonoSingleton<GameManager>.Instance.GetBossID()).defenceTime : TMonoSingleton<DataManager>.Instance.bossDataStorage.GetBossData(TMonoSingleton<GameManager>.Instance.GetBossID()).avoidTime;
        // Direction passed to the ball: -1 for a left hand, and 1 for a right hand or two hands.
        m_dir = (m_parent.CurrentHand == BossHandState.kLeft) ? -1 : 1;
        m_elapsedTime = 0;

        TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kDanger, true, string.Empty);

        m_animator.Play(m_animationString[m_parent.CurrentHand]);
    }
    public void Update(float dt) {
        m_elapsedTime += dt;
        if (m_elapsedTime <= 1.5f) {
            return;
        }
        m_hitTime -= Time.deltaTime;

        // The danger effect is turned off inside this branch, so the branch runs only once per
        // entry into the state.
        if(TMonoSingleton<UIManager>.Instance.uiEffect.IsEffectActive(EffectState.kDanger)) {
            TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kDanger, false, string.Empty);

            TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kCount, true, string.Empty);

            if(m_parent.CurrentHand.Equals(BossHandState.kTwoHand)) {
                TMonoSingleton<GameManager>.Instance.gameWorld.character.GetPoint.SetActive(true);
            } else {
                TMonoSingleton<GameManager>.Instance.gameWorld.character.GetBall.Create(m_dir);
            }
            
        } else {
            // With avoidTime 3, the count reaches zero and the attack starts about 4.5 s after
            // Begin.
            TMonoSingleton<UIManager>.Instance.uiEffect.SetCountNumber(m_hitTime);

            if (m_hitTime <= 0) {
                m_parent.StateController.ChangeState(BossState.kAttack);
            }
        }
    }
    public void End() {
        TMonoSingleton<GameManager>.Instance.gameWorld.character.GetBall.Destroy();
        TMonoSingleton<GameManager>.Instance.gameWorld.character.GetPoint.SetActive(false);
        TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kCount, false, string.Empty);
    }
    public bool IsInterruptable() {
        return true;
    }
}
