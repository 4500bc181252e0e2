/*
 * Shows an OK-only apology popup. Every call to Close grants the coin reward, marks the reward as
 * given, refreshes the coin display and releases the popup state taken in Open.
 */
using UnityEngine;

public class UISorryMessage : UIBase
{
	//Apology reward coin.
	private const int m_kRewardCoin = 3000;

	public override void Initialize()
	{
		m_popUp = new UIPopUp( gameObject, (int)PopUpType.kOnlyOkButton, Close );
	}

	public override void Open()
	{
		UIManager.Instance.PopUpOpen ();

		base.Open ();
	}

	public override void Close()
	{
		//If click popup ok button, reward to user.
		UserManager.Instance.ChangeCoin( m_kRewardCoin);
		// Close runs on every path out of this popup, so this flag is set together with the coin
		// grant.
		UserManager.Instance.SetSorryRewardTrue();
		UIManager.Instance.uiNotice.UpdateCoin( null, 0.6f, true );

		UIManager.Instance.PopUpClose();

		base.Close();
	}


	// 확인.
	public void OnClickOk()
	{
		Close();
	}



}
