/*
 * Runs a purchase popup with one no-ads button and six gold tiers. Initialize stores the price and
 * label Text components found by child path. Open fills them with prices from
 * DRABEROPurchaseManager and with names from the DataManager purchase data. Each click handler
 * registers a success callback and then starts the purchase. On success the callback grants the
 * reward and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class UIPurchase : UIBase 
{
	/// <summary>
	/// Sets both array sizes and the loop counts. The paths use the "0{0}" pattern, so a tier above
	/// 9 would give a path such as "BtGold010".
	/// </summary>
	private const int m_kGoldTierCount = 6;

	private Text m_noAdsPrice;


	private Text[] m_noGoldTier;

	private Text[] m_noGoldText;


	private Button m_btNoAds;

	public override void Initialize ()
	{
		m_popUp = new UIPopUp(gameObject, 10, Close);

		m_noAdsPrice = transform.FindChild("BackPanel/Back/BtNoAds/Text").GetComponent<Text>();

		m_noGoldTier = new Text[m_kGoldTierCount];
		m_noGoldText = new Text[m_kGoldTierCount];
		for (int i = 0; i < m_kGoldTierCount; ++i) {
			// Index i maps to tier i+1, so i = 0 reads "BackPanel/Back/BtGold01/Text".
			m_noGoldTier[i] = transform.FindChild(string.Format("BackPanel/Back/BtGold0{0}/Text",(i+1).ToString()))
																												.GetComponent<Text>();

			m_noGoldText[i] = transform.FindChild(string.Format("BackPanel/Back/TextGold0{0}",(i+1).ToString()))
																												.GetComponent<Text>();
		}

		m_btNoAds = transform.FindChild ("BackPanel/Back/BtNoAds").GetComponent<Button> ();
	}

	public override void Open()
	{
		base.Open();

		setPurchasePrice();
	}

	private void setPurchasePrice()
	{
		// When CheckNoAds returns true, the button is disabled, and its label and image fade to
		// 0.3 alpha with their RGB unchanged.
		if (TMonoSingleton<DRABEROPurchaseManager>.Instance.CheckNoAds() == true) {
			m_noAdsPrice.text = TMonoSingleton<DRABEROPurchaseManager>.Instance.GetProductPrice ("BigBear_no_ads", 50);
			m_btNoAds.interactable = false;
			m_noAdsPrice.color = new Color (m_noAdsPrice.color.r, m_noAdsPrice.color.g, m_noAdsPrice.color.b, 0.3f);
			m_btNoAds.image.color = new Color (m_btNoAds.image.color.r, m_btNoAds.image.color.g, m_btNoAds.image.color.b, 0.3f);
		} else {
			m_btNoAds.interactable = true;
			m_noAdsPrice.text = TMonoSingleton<DRABEROPurchaseManager>.Instance.GetProductPrice ("BigBear_no_ads", 50);

		}
		m_noAdsPrice.text = TMonoSingleton<DRABEROPurchaseManager>.Instance.GetProductPrice ("BigBear_no_ads", 50);

		for (int i = 0; i < m_kGoldTierCount; ++i) {
			// Product ids are 1-based, so i = 2 asks for "BigBear_coin_tier3". The label uses the
			// stringBagStorage entry for the name of purchase data i+1.
			m_noGoldTier[i].text = TMonoSingleton<DRABEROPurchaseManager>.Instance.GetProductPrice (string.Format("BigBear_coin_tier{0}", (i+1).ToString()), 50+i);
			m_noGoldText[i].text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString (TMonoSingleton<DataManager>.Instance.purchaseDataStorage.GetPurchaseData (i + 1).name);
		}
	}

	public override void Close()
	{
		// If the continue popup is active, its pointer-up handler runs before this popup closes.
		if (TMonoSingleton<UIManager>.Instance.uiPopUpContinue.gameObject.activeSelf) {
			TMonoSingleton<UIManager>.Instance.uiPopUpContinue.OnScreenPointerUp ();

		}
		base.Close();
	}

	public void OnClickNoAds()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);
		// The callback is registered before Purchase starts. When didSucceed is false it does
		// nothing, and the popup stays open.
		TMonoSingleton<DRABEROPurchaseManager>.Instance.AddPurchaseProductCallBackFunc("BigBear_no_ads", (didSucceed,error)=>
		{
			if (didSucceed) {
				TMonoSingleton<DRABEROPurchaseManager>.Instance.ActiveNoAds();
				Close();
			}
		});
		TMonoSingleton<DRABEROPurchaseManager>.Instance.Purchase("BigBear_no_ads");
	}

	/// <summary>
	/// index is the 1-based tier. For example, 4 buys "BigBear_coin_tier4" and adds
	/// GetPurchaseData(4).value coins.
	/// </summary>
	public void OnClickBtGold(int index)
	{
		
		SoundManager.Instance.PlaySound(SoundType.kFxButton);

		TMonoSingleton<DRABEROPurchaseManager>.Instance.AddPurchaseProductCallBackFunc(string.Format("BigBear_coin_tier{0}", index.ToString()), (didSucceed,error)=>
			{
				
				if (didSucceed) {
					TMonoSingleton<UserManager>.Instance.ChangeCoin (TMonoSingleton<DataManager>.Instance.purchaseDataStorage.GetPurchaseData (index).value);
					TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin (null, 0.6f, true);
					Close();
				}
			});
		TMonoSingleton<DRABEROPurchaseManager>.Instance.Purchase(string.Format("BigBear_coin_tier{0}", index.ToString()));
	}
}
