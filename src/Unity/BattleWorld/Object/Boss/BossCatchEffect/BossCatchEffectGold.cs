/*
 * Waits until the boss battle is no longer running and then plays the disappear animation once.
 * After that, each frame copies the text sprite's color onto every digit sprite.
 */
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class BossCatchEffectGold : BossCatchEffectBase {
    void Awake() {
        InitbasicInfo();
    }

    void Update() {
        if (!IsPlay) {
            if (GameManager.Instance.IsBossBattle()) {
            } else {
                AnimationPlayDisAppear();
                IsPlay = true;
            }
            return;
        }

        for (int i = 0; i < GetNumList.Count; ++i) {
            GetNumList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = GetAnimator.GetComponent<SpriteRenderer>().color;
        }
    }
}
