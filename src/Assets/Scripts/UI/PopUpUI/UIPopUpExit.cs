/*
 * Shows a two-button quit confirmation. Open blocks game input and registers the popup with
 * UIManager. Yes quits the game, and No plays a click and closes, which restores input.
 */
using UnityEngine;
using PelbeLor;

public class UIPopUpExit : UIBase 
{
	bool m_isInit;

	public UIPopUpExit()
	{
	}

	public override void Initialize()
	{
		m_isInit = false;

		m_popUp = new UIPopUp(this.gameObject, (int)POPUP_TYPE.kTwoButton,
			OnClickNo
			);

		Close();
	}

	public void OnClickYes()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton, false);
		SystemManager.Instance.Quit();
	}

	public  void OnClickNo()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton, false);

		Close();
	}

	public override void Open()
	{
		base.Open();
		UIManager.Instance.PopUpOpen();

		GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(false);
	}

	public override void Close()
	{
		base.Close();

		// The Close that Initialize makes only sets the flag. So the first close skips PopUpClose
		// and input re-enabling for a popup that was never opened.
		if(m_isInit == false) { m_isInit = true; return; }

		UIManager.Instance.PopUpClose();

		GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
	}
}
