/*
 * Pre-run preparation screen that shows the player's current item, outfit, boss-edit choice,
 * mission progress and gacha price, and sends button presses on to other screens. Initialize finds
 * the child UI elements by hierarchy path once and caches them. Open then refreshes every
 * displayed value from the managers before showing the panel, so Initialize has to run first. Most
 * button handlers play the button sound, close this panel and open another one. The gacha button
 * instead spends coins first and waits for the coin animation callback before switching panels.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIReady : UIBase
{
	private Text m_textBlindGiftGold;

	private Image m_imgCurrentItem;
	private Text  m_itemName;
	private Text  m_itemOption;

	private Image m_imgCurrentOutfit;
	private Text  m_outfitName;
	private Text  m_outfitOption;
	/// <summary>
	/// Both mission arrays are sized to MissionManager.kMissionCount, and slot i holds the children
	/// named with suffix i, such as MissionImage0 and CheckIcon0.
	/// </summary>
	private Image[] m_missionImg;
	private Image[] m_missionCheck;

	private Text m_lbMission;
	private Text m_lbOutFit;
	private Text m_lbAccessory;
	private Text m_lbBossEdit;

	private Text m_userBossName;
	private Image m_imgCurrentUserBoss;

	public override void Initialize()
	{
		// The popup's close side button is wired to OnClickBack, so closing it behaves exactly
		// like the back button.
		m_popUp = new UIPopUp (gameObject,(int)PopUpType.kCloseSideButton,OnClickBack);

		m_missionImg = new Image[MissionManager.kMissionCount];
		m_missionCheck = new Image[MissionManager.kMissionCount];

		for (int i = 0; i < MissionManager.kMissionCount; ++i) {
			// If a child with the indexed name is missing, FindChild returns null and the
			// GetComponent call throws during Initialize.
			m_missionImg [i] = transform.FindChild ("BackPanel/MissionPanel/MissionImage" + i).GetComponent<Image> ();
			m_missionCheck [i] = transform.FindChild ("BackPanel/MissionPanel/CheckIcon" + i).GetComponent<Image> ();
		}

		m_textBlindGiftGold = transform.FindChild ("BackPanel/ButtonPanel/BtGacha/TextGold").GetComponent<Text> ();

		m_itemName = transform.FindChild ("BackPanel/EquipmentPanel/TextItemName").GetComponent<Text> ();
		m_itemOption = transform.FindChild ("BackPanel/EquipmentPanel/TextItemDescription").GetComponent<Text> ();
		m_imgCurrentItem = transform.FindChild ("BackPanel/EquipmentPanel/ImgItem").GetComponent<Image> ();
		m_userBossName = transform.FindChild ("BackPanel/BossEditPanel/TextItemName").GetComponent<Text> ();
		m_imgCurrentUserBoss = transform.FindChild ("BackPanel/BossEditPanel/ImgItem").GetComponent<Image> ();

		m_outfitName = transform.FindChild ("BackPanel/EquipmentPanel/TextOutfitName").GetComponent<Text> ();
		m_outfitOption = transform.FindChild ("BackPanel/EquipmentPanel/TextOutfitDescription").GetComponent<Text> ();
		m_imgCurrentOutfit = transform.FindChild ("BackPanel/EquipmentPanel/ImgOutfit").GetComponent<Image> ();

		m_lbMission = transform.FindChild ("BackPanel/MissionPanel/Mission").GetComponent<Text> ();
		m_lbBossEdit = transform.FindChild ("BackPanel/BossEditPanel/Title").GetComponent<Text> ();
		m_lbAccessory = transform.FindChild ("BackPanel/EquipmentPanel/Accessory").GetComponent<Text> ();

		// The price label is set once, from game data entry 1. OnClickGacha charges the amount
		// from that same entry, so the shown price matches the charge.
		m_textBlindGiftGold.text = DataManager.Instance.gameDataStorage.GetGameData (1).blindGiftCoin+"";
	}


	public override void Open(){
		// 사용자 선택에 따라 값 갱신
		UpdateUIValues();

		// Open refreshes values, shows the notice bar, enters popup state, hides the in-game UI if
		// it is active and loops the main BGM, all before base.Open.
		UIManager.Instance.uiNotice.Open ();

		UIManager.Instance.PopUpOpen ();
		if(UIManager.Instance.uiGame.gameObject.activeSelf)
			UIManager.Instance.uiGame.Close();
		SoundManager.Instance.PlaySound(SoundType.kBgmMain,true);
		base.Open ();
	}


	public override void Close()
	{
		// This undoes the PopUpOpen call made in Open.
		UIManager.Instance.PopUpClose();
		base.Close();
	}

	/// <summary>
	/// 신사 아이템을 업데이트 한다.
	/// </summary>
	private void UpdateUIValues()
	{
		// The costume table is indexed directly by the current item id. Id 0 is treated below as
		// having no item.
		CostumeData data = DataManager.Instance.costumeDataStorage.CostumeDataPack[UserManager.Instance.GetCurrentItemId];

		// set image
		m_imgCurrentItem.sprite = CostumeManager.Instance.GetItemIconSprite(UserManager.Instance.GetCurrentItemId);

		// set text
		m_itemName.text = DataManager.Instance.stringBagStorage.GetString( data.description );
		// The effect key is built from the enum's numeric value, so an effect type of 3 reads
		// "item.effect.3". The font is fetched with the same key so text and font stay paired.
		m_itemOption.text = DataManager.Instance.stringBagStorage.GetString( "item.effect." + (int)data.effectType );
		m_itemName.font = DataManager.Instance.stringBagStorage.GetFont( data.description );
		m_itemOption.font = DataManager.Instance.stringBagStorage.GetFont( "item.effect." + (int)data.effectType );

		// append item option effect string
		if( UserManager.Instance.GetCurrentItemId != 0 ) // Denial for item-lock to none-item
			m_itemOption.text += getEffectValueString( data.effectType, data.effectValue );

		// 의상 아이템을 업데이트 한다.
		OutfitData outfitData = DataManager.Instance.OutfitDataStorage.OutfitDataPack[(int)CostumeManager.Instance.CurrentOutfitType];

		// set image
		m_imgCurrentOutfit.sprite = UIManager.Instance.UIOutfit.GetModelIcon((int)CostumeManager.Instance.CurrentOutfitType);

		// set text
		m_outfitName.text = DataManager.Instance.stringBagStorage.GetString( outfitData.name );
		m_outfitOption.text = DataManager.Instance.stringBagStorage.GetString( "item.effect." + (int)outfitData.effectType );
		m_outfitName.font = DataManager.Instance.stringBagStorage.GetFont( outfitData.name );
		m_outfitOption.font = DataManager.Instance.stringBagStorage.GetFont( "item.effect."  + (int)outfitData.effectType );



		// Unlike the item, the outfit always gets its effect value appended. A value of 0 still
		// adds nothing, because getEffectValueString returns an empty string.
		m_outfitOption.text += getEffectValueString( outfitData.effectType, outfitData.effectValue );

		// With no boss chosen, the icon for item id 0 and a literal "None" are shown. The font is
		// left as it was.
		if (UserBossManager.Instance.CurrentUserBossType == EditBossType.None) {
			m_imgCurrentUserBoss.sprite = CostumeManager.Instance.GetItemIconSprite(0);
			m_userBossName.text = "None";
		}else{
			int index = (int)UserBossManager.Instance.CurrentUserBossType;
			m_imgCurrentUserBoss.sprite = UIManager.Instance.uiGame.GetUIBossState.UserBossImg[index];
			// The index is padded to two digits, so boss type 5 reads "ui.mask.name.05".
			m_userBossName.text = DataManager.Instance.stringBagStorage.GetString ("ui.mask.name." + index.ToString("00"));
			m_userBossName.font =DataManager.Instance.stringBagStorage.GetFont ("ui.mask.name." + index.ToString("00"));
		}

		for (int i = 0; i < MissionManager.kMissionCount; ++i) {
			m_missionImg [i].sprite = MissionManager.Instance.GetSprite (i);
			// Both branches set visibility explicitly, so a check icon left over from an earlier
			// opening is cleared when its mission is not cleared.
			if (MissionManager.Instance.IsMissionClear (i)) {
				m_missionCheck [i].gameObject.SetActive (true);
			}else{
				m_missionCheck [i].gameObject.SetActive (false);
			}
		}

		// Labels are re-read on every Open, so a change of language shows up the next time the
		// panel opens.
		m_lbMission.text = DataManager.Instance.stringBagStorage.GetString ("ui.mission");
		m_lbMission.font = DataManager.Instance.stringBagStorage.GetFont ("ui.mission");
		m_lbBossEdit.text = DataManager.Instance.stringBagStorage.GetString ("ui.makeaboss");
		m_lbBossEdit.font = DataManager.Instance.stringBagStorage.GetFont ("ui.makeaboss");
		m_lbAccessory.text = DataManager.Instance.stringBagStorage.GetString ("ui.accessory");
		m_lbAccessory.font = DataManager.Instance.stringBagStorage.GetFont ("ui.accessory");
	}
	private string getEffectValueString( ItemEffectType type, float value )
	{
		if( value == 0 ) return string.Empty;

		// These types hold fractions shown as percentages, so 0.15 becomes " +15%". Any other type
		// prints the raw value, so 2 becomes " +2".
		if( type == ItemEffectType.kAttackDamage ||
		    type == ItemEffectType.kBossClearBonus ||
		    type == ItemEffectType.kBossGaugeValue ||
		    type == ItemEffectType.kCoinBonus ||
		    type == ItemEffectType.kScoreBonus )
			return " +" + Mathf.RoundToInt( value * 100 ) + "%";
		else
			return " +" + value;
	}



	public void OnClickItem()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);
		this.Close();
		UIManager.Instance.UiItemPanel.Open ();
	}

	public void OnClickGacha()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);

		// The cost is passed as a negative change. When ChangeCoin returns false, this panel stays
		// open and the purchase screen opens over it.
		if( UserManager.Instance.ChangeCoin( -DataManager.Instance.gameDataStorage.GetGameData(1).blindGiftCoin ) )
		{
			// Start gacha-state movement.
			GameManager.Instance.gameWorld.character.StateController.ChangeState( CharacterState.kGacha, false );
			// The coin counter animates for 0.6 with endGachaCoinAni as its callback. The gacha
			// draw is requested right away, before the panel switch.
			UIManager.Instance.uiNotice.UpdateCoin( endGachaCoinAni, 0.6f, true );
			GachaManager.Instance.getGacha(0);
		}else{
			UIManager.Instance.UiPurchase.Open ();
		}
	}

	private void endGachaCoinAni()
	{
		// The panel switch is deferred to here so the coin animation finishes on the ready screen
		// first.
		this.Close();
		UIManager.Instance.UiGacha.Open ();
		UIManager.Instance.UiGacha.InsertGachaAni();
	}

	// 부스트
	public void OnClickStart()
	{
		// Start does not begin the run directly; it closes this panel and opens the boost panel.
		SoundManager.Instance.PlaySound(SoundType.kFxButton);
		this.Close();
		UIManager.Instance.UiBoost.Open ();
	}

	public void OnClickBack()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);
		this.Close();
		UIManager.Instance.uiMenu.Open ();
	}

	public void OnClickOutfit()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);
		this.Close();
		UIManager.Instance.UIOutfit.Open ();
	}

	public void OnClickMission()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);
		this.Close();
		UIManager.Instance.UIMission.Open ();
	}

	public void OnClickBossEdit()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);
		this.Close();
		UIManager.Instance.UIFriendBear.Open();
	}
}
