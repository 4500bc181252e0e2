/*
 * Handlers that connect UI animation moments to the game and UI managers. startReadyGo hides input
 * and pauses the game. endReadyGo sets the character, and the boss in a boss battle, to idle, then
 * resumes the game and closes the standby and mission popups.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class UIAniEvent : MonoBehaviour
{
    void endContinueAni()
    {
        TMonoSingleton<UIManager>.Instance.uiPopUpContinue.OnClickGoResult();
    }

    void endReadyGo()
    {
        TMonoSingleton<GameManager>.Instance.gameWorld.character.StateController.ChangeState(CharacterState.kIdle);
        TMonoSingleton<GameManager>.Instance.Resume();
        if (TMonoSingleton<GameManager>.Instance.IsBossBattle() && TMonoSingleton<GameManager>.Instance.gameWorld.GetBoss != null)
            TMonoSingleton<GameManager>.Instance.gameWorld.GetBoss.StateController.ChangeState(BossState.kIdle);


        // The gaming flag and input are restored only when at least one tutorial phase is cleared;
        // otherwise they stay off after the countdown.
        if (TMonoSingleton<UserManager>.Instance.ClearedTutorialPhase.Count != 0)
        {
            TMonoSingleton<GameManager>.Instance.gameWorld.IsGaming = true;
            TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
        }

        TMonoSingleton<UIManager>.Instance.uiStandy.Close();
        TMonoSingleton<UIManager>.Instance.UIPopUpMission.Close();
    }

    void startReadyGo()
    {
        TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.gameObject.SetActive(false);
        TMonoSingleton<GameManager>.Instance.Pause();   
    }

    void menuAniEnd()
    {
        TMonoSingleton<UIManager>.Instance.uiMenu.OpenCenter();
    }

    void menuStartEnd()
    {
    }

    void saveSharePicture()
    {
        // The coroutine runs on this component, so it stops if this object is deactivated or
        // destroyed.
        StartCoroutine(TMonoSingleton<UserBossManager>.Instance.SaveSharePicture());
    }
}
