/*
 * Manages the boss's surprise, attack-miss and per-hand attack effects, each a child object whose
 * animator plays a clip with the same name as the child holding it. All of them start hidden and
 * are shown by an Open call that restarts their clip. Per-hand attacks are kept as
 * BossAttackAnimationData entries, whose IsAttackStop the caller polls each frame to close the
 * effect once its clip length has passed. DisableAllEffect hides everything at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossEffect {
    const string m_surpriseAnimationString = "fx_surprise";
    const string m_attackMissAnimationString = "fx_attackmiss_boss";

    Dictionary<BossHandState, BossAttackAnimationData> m_bossAttackData;

    Transform m_attackMiss;
    Transform m_surprise;

    Animator m_surpriseAnimator;
    Animator m_attackMissAnimator;

    /// <summary>
    /// Expects the children "Surprise", "attackMiss", "attackLeft" and "attackRight", each holding
    /// a child named after its clip; if any is missing, a lookup returns null and the constructor
    /// throws.
    /// </summary>
    public BossEffect(Boss parent) {
        m_surprise = parent.transform.FindChild("Surprise");
        m_attackMiss = parent.transform.FindChild("attackMiss");

        m_surpriseAnimator = m_surprise.FindChild(m_surpriseAnimationString).GetComponent<Animator>();
        m_attackMissAnimator = m_attackMiss.FindChild(m_attackMissAnimationString).GetComponent<Animator>();

        m_surprise.gameObject.SetActive(false);
        m_attackMiss.gameObject.SetActive(false);

        string attackAnimationString = "fx_attack_boss";
        Transform attackLeft = parent.transform.FindChild("attackLeft");
        Transform attackRight = parent.transform.FindChild("attackRight");

        m_bossAttackData = new Dictionary<BossHandState, BossAttackAnimationData>();
        m_bossAttackData.Add(BossHandState.kLeft, new BossAttackAnimationData(attackLeft, attackAnimationString));
        m_bossAttackData.Add(BossHandState.kRight, new BossAttackAnimationData(attackRight, attackAnimationString));
    }

    public bool IsSupriseOpen() {
        return m_surprise.gameObject.activeSelf;
    }
    public void SupriseOpen() {
        m_surprise.gameObject.SetActive(true);
        m_surpriseAnimator.Play(m_surpriseAnimationString);
    }
    public void SupriseClose() {
        m_surprise.gameObject.SetActive(false);
    }

    /// <summary>
    /// _dir becomes the x scale, so -1 mirrors the miss effect horizontally and 1 keeps its
    /// authored facing.
    /// </summary>
    public void AttackMissOpen(int _dir) {
        m_attackMiss.localScale = new Vector3(_dir, 1f , 1f);
        m_attackMiss.gameObject.SetActive(true);
        m_attackMissAnimator.Play(m_attackMissAnimationString);
    }

    public void AttackMissClose() {
        m_attackMiss.gameObject.SetActive(false);
    }

    public void DisableAllEffect() {
        AttackClose();
        AttackMissClose();
        SupriseClose();
    }

    /// <summary>
    /// Only kLeft and kRight are keys in the dictionary, so kTwoHand opens both and any other state
    /// throws on lookup.
    /// </summary>
    public void AttackOpen(BossHandState _state) {
        if (_state == BossHandState.kTwoHand) {
            m_bossAttackData[BossHandState.kLeft].Open(); ;
            m_bossAttackData[BossHandState.kRight].Open();
        } else {
            m_bossAttackData[_state].Open();
        }
    }
    public void AttackClose() {
        m_bossAttackData[BossHandState.kLeft].Close(); ;
        m_bossAttackData[BossHandState.kRight].Close();
    }
}

/// <summary>
/// Holds one hand's attack effect plus the timer that decides when it has finished playing.
/// </summary>
public class BossAttackAnimationData {
    public Transform Attack;
    public Animator AttackAnimator;
    public string AnimationString;

    public float AttackElapsedTime;
    public float AttackHitTime;

    public BossAttackAnimationData(Transform _attack, string _animationString) {
        Attack = _attack;
        AnimationString = _animationString;

        AttackAnimator = Attack.FindChild(AnimationString).GetComponent<Animator>();

        // The hit time is the length of the controller's first clip, so the effect counts as
        // finished after one play of that clip.
        AnimationClip[] clips = AttackAnimator.runtimeAnimatorController.animationClips;
        AttackHitTime = clips[0].length;

        Attack.gameObject.SetActive(false);
    }


    public void Open() {
        Attack.gameObject.SetActive(true);
        AttackElapsedTime = 0;
        AttackAnimator.Play(AnimationString);
    }
    public void Close() {
        Attack.gameObject.SetActive(false);
    }
    /// <summary>
    /// Time only accumulates while the animator is in the named state; otherwise the clip is
    /// restarted and no time is counted. With a 0.5 s clip and dt of 0.25, the second counted call
    /// reaches 0.5, closes the effect and returns true.
    /// </summary>
    public bool IsAttackStop(float dt) {
        AnimatorStateInfo state = AttackAnimator.GetCurrentAnimatorStateInfo(0);

        if (!state.IsName(AnimationString)) {
            AttackAnimator.Play(AnimationString);
        } else {
            AttackElapsedTime += dt;
            if(AttackHitTime <= AttackElapsedTime) {
                Close();
                return true;
            }
        }

        return false;
    }

}
