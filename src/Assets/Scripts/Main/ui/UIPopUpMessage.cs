/*
 * Shows a message popup with OK and an optional Cancel button. Open(message, ...) sets the text,
 * font and button layout, stores the callbacks, and then opens. Each button closes the popup
 * before running its stored callback, and the callbacks stay stored until the next Open call
 * replaces them.
 */
using UnityEngine;
using UnityEngine.UI;
using PelbeLor.Library.Unity;

public class UIPopUpMessage : UIBase
{
	private Text m_messageText;

	private System.Action m_okEndFunc;
	private System.Action m_cancelEndFunc;



	private GameObject m_btOk;
	private GameObject m_btCancel;

	public override void Initialize()
	{
		// Closing through the popup calls Close directly, so neither callback runs.
		m_popUp = new UIPopUp(gameObject, 4, Close);
		m_messageText = transform.FindChild("BackPanel/TestMessage").GetComponent<Text>();
		m_btOk = transform.FindChild ("BackPanel/ButtonsPanel/BtOk").gameObject;
		m_btCancel = transform.FindChild ("BackPanel/ButtonsPanel/BtCancel").gameObject;

	}

	public void Open(string message, Font font = null , MessagePopUpType mType = MessagePopUpType.Invaild, System.Action okEndFunc = null, System.Action cancelEndFunc = null)
	{
		m_messageText.text = message;
		// When no font is given, the font from the previous message stays in place.
		if (font != null) {
			m_messageText.font = font;
		}

		initTypeButtons(mType);


		m_okEndFunc = okEndFunc;
		m_cancelEndFunc = cancelEndFunc;

		Open();
	}


	/// <summary>
	/// OK is always shown. Cancel is shown only for OkAndCanCel, and any value outside the three
	/// listed cases leaves Cancel as it was.
	/// </summary>
	private void initTypeButtons(MessagePopUpType mType){
		m_btOk.SetActive (true);
		switch (mType) {
		case MessagePopUpType.Invaild:
			m_btCancel.SetActive(false);
			break;

		case MessagePopUpType.Ok:
			m_btCancel.SetActive(false);
			break;

		case MessagePopUpType.OkAndCanCel:
			m_btCancel.SetActive(true);
			break;
		}
			
	
	}
	public override void Open()
	{
		TMonoSingleton<UIManager>.Instance.PopUpOpen();
		base.Open();
	}

	public override void Close()
	{
		TMonoSingleton<UIManager>.Instance.PopUpClose();
		base.Close();
	}

	public void OnClickOk()
	{
		Close();
		if (m_okEndFunc != null) {
			m_okEndFunc ();
		}
	}

	public void OnClickCanCel()
	{
		Close();
		if (m_cancelEndFunc != null) {
			m_cancelEndFunc ();
		}
	}
}
