/*
 * Pauses play behind a popup. Open blocks input, shows the mission popup and pauses both
 * SystemManager and GameManager. Resume, Stop and Restart each close the mission popup and this
 * one. Close resumes the system, and resumes the game unless Restart has already started a new
 * run.
 */
using UnityEngine;
using PelbeLor;

public class UIPopUpPause : UIBase 
{
	bool m_isInit;
	bool m_isPlayGame;

	public UIPopUpPause()
	{
	}

	public override void Initialize()
	{
		m_isInit = false;

		m_popUp = new UIPopUp(this.gameObject, (int)POPUP_TYPE.kOneButton, 
			OnClickResume
			);

		Close();
	}
	public void OnClickResume()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton, false);

		// During the slice and boss tutorial steps, input comes back only if the tutorial
		// currently allows it.
		if(TutorialManager.Instance.CurrentTutorialState == TutorialState.kSlice 
			|| TutorialManager.Instance.CurrentTutorialState == TutorialState.kBoss)
		{
			if(TutorialManager.Instance.CurrentTutorialInputActive == true)
			{
				GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
			}
		}
		else
		{
			GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
		}

		UIManager.Instance.UIPopUpMission.Close();
		Close();
	}

	public void OnClickStop()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton, false);

		UIManager.Instance.UIPopUpMission.Close();
		Close();

		UIManager.Instance.uiGame.Close();

		UIManager.Instance.UiReady.Open();
		UIManager.Instance.uiEffect.DisableAll(false);

		GameManager.Instance.StopGame();
	}

	public void OnClickReStart()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton, false);
		
		GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
		GameManager.Instance.ReStartGame();
		UIManager.Instance.uiEffect.DisableAll(false);

		// Set before Close so that Close skips GameManager.Resume after ReStartGame.
		m_isPlayGame = true;

		UIManager.Instance.UIPopUpMission.Close();
		Close();
	}

	
	
	public override void Open()
	{
		base.Open();
		UIManager.Instance.PopUpOpen();

		GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(false);

		UIManager.Instance.UIPopUpMission.Open();

		SystemManager.Instance.Pause();
		GameManager.Instance.Pause();

		m_isPlayGame = false;
	}
	
	public override void Close()
	{
		base.Close();
		UIManager.Instance.PopUpClose();

		// PopUpClose above still runs on the Close that Initialize makes; only the resume calls
		// are skipped the first time.
		if(m_isInit == false) { m_isInit = true; return; }

		SystemManager.Instance.Resume();
		if(m_isPlayGame == false)
		{
			GameManager.Instance.Resume();
		}
	}
}
