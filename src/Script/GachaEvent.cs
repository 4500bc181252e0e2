/*
 * Relays three gacha moments to the singleton managers: entering the tap state with the shuffle
 * sound, entering the item state and applying a costume, and starting the item animation with the
 * pick sound.
 */
using PelbeLor.Library.Unity;
using UnityEngine;

public class GachaEvent : MonoBehaviour {

    void startTapEvent()
    {
        SoundManager.Instance.PlaySound(SoundType.kFxGachaShuffle, true);
        UIManager.Instance.UiGacha.TouchButtonEnable();
        GachaManager.Instance.AniController.SetGachaState(GachaState.kTap);
    }

    void getItemEndEvent()
    {
        UIManager.Instance.UiGacha.TouchButtonEnable();
        GachaManager.Instance.AniController.SetGachaState(GachaState.kGetItem);
        UIManager.Instance.UiGacha.GetItemCountTime();
        // Uses the manager's current gacha id, so that id must be set before this handler runs.
        CostumeManager.Instance.ChangeCostume(GachaManager.Instance.CurrentGachaId);
    }

    void endBombEvent()
    {
        GachaManager.Instance.AniController.PlayItemAni();
        SoundManager.Instance.PlaySound(SoundType.kFxGachaPick, false);
    }
}
