/*
 * Runs the outfit picker, with a horizontal scroll of model icons, an enlarged focus icon and a
 * detail panel for the focused model. Open greys out the icons of models not yet owned, focuses
 * the outfit being worn and scrolls to it. Scroll movement maps the normalized position to a model
 * index and redraws the panel for that index. m_currentModelId is shared by every path:
 * SetCurrentmodelInfo reads it as the previous focus before overwriting it, and the purchase and
 * change handlers act on whatever it holds when they run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class UIOutfit : UIBase
{	
	private const string kModelIconZoomIn = "ItemIconZoomIn";

	/// <summary>
	/// Indexed by model id, so each array needs at least CostumeManager.kModelMax entries.
	/// </summary>
	public Sprite[] OutfitModelBodys;
	public Sprite[] OutfitModelHeads;

	/// <summary>
	/// Entry i is the grid child named "Image" + i, so list index and model id match.
	/// </summary>
	private List<Image> m_modelIconList;
	private Transform m_modelPanelGrid;
	/// <summary>
	/// Width of each model's slice of the normalized scroll range; if kModelMax were 5, this would
	/// be 0.2.
	/// </summary>
	private float m_modelPosStepX;
	/// <summary>
	/// Spacing between first and last icon positions; with 5 models this is 0.25.
	/// </summary>
	private float m_stepPosX;

	private int m_currentModelId;

	private Animator m_aniFocusModel;
	private Image m_imgFocusModel;

	private ScrollRect m_modelScrollRect;


	/// <summary>
	/// Scroll x from the previous callback, compared against the new one to tell when scrolling has
	/// come to rest.
	/// </summary>
	private float m_preModelFocusPosX;

	private GameObject m_btPurchase;
	private GameObject m_btSelected;
	private GameObject m_btSelect;

	private Text m_modelName;
	private Text m_modelOption;
	private Text m_purchaseText;
	private Image m_outfitModel;
	private Image m_outfitModelHead;

	private Text m_textDescription;
	private Text m_textLvMission;

	private GameObject m_bearLockSet;


	public override void Initialize()
	{
		// The popup's close action is OnClickExit, so closing it also plays the sound and returns
		// to the ready screen.
		m_popUp = new UIPopUp(gameObject, 1, OnClickExit);
		m_modelPanelGrid = transform.FindChild("PanelBack/PanelModel/ModelGrid");
		m_imgFocusModel = transform.FindChild ("PanelBack/PanelModel/ImgFocusModel").GetComponent<Image> ();
		m_aniFocusModel = m_imgFocusModel.gameObject.GetComponent<Animator> ();

		m_btPurchase = transform.FindChild("PanelBack/PanelDescription/Buttons/BtBuyPurchase").gameObject;
		m_btSelected = transform.FindChild("PanelBack/PanelDescription/Buttons/BtSelected").gameObject;
		m_btSelect = transform.FindChild("PanelBack/PanelDescription/Buttons/BtSelect").gameObject;

		m_modelName = transform.FindChild ("PanelBack/PanelDescription/TextModelName").GetComponent<Text> ();
		m_modelOption = transform.FindChild ("PanelBack/PanelDescription/TextModelOption").GetComponent<Text> ();
		m_purchaseText = m_btPurchase.transform.FindChild ("Text").GetComponent<Text> ();
		// The ScrollRect sits on the grid's parent, not on the grid.
		m_modelScrollRect = m_modelPanelGrid.parent.GetComponent<ScrollRect> ();

		m_outfitModel = transform.FindChild ("PanelBack/BearModelSet/Image").GetComponent<Image>();
		m_outfitModelHead = transform.FindChild ("PanelBack/BearModelSet/ImageHead").GetComponent<Image>();
		m_textLvMission = transform.FindChild ("PanelBack/BearModelSet/LockBack/TextMission").GetComponent<Text>();
		m_textDescription = transform.FindChild ("PanelBack/BearModelSet/TalkBox/TextDescription").GetComponent<Text> ();
		m_bearLockSet = transform.FindChild ("PanelBack/BearModelSet/LockBack").gameObject;

		m_currentModelId = 0;
		m_modelPosStepX = 1f / CostumeManager.kModelMax;
		m_stepPosX = 1f / (CostumeManager.kModelMax - 1);
		m_modelIconList = new List<Image>();
		for (var i = 0; i < CostumeManager.kModelMax; ++i)
		{
			m_modelIconList.Add( m_modelPanelGrid.transform.FindChild("Image" + i).GetComponent<Image>() );
		}
	}

	/// <summary>
	/// Owned icons get a null material, which draws them normally, and unowned icons get the
	/// greyscale material.
	/// </summary>
	private void loadGetInfo(){
		for (int i = 0; i < CostumeManager.kModelMax; i++) {
			bool isGet = CostumeManager.Instance.GetOutfitlList [i];
			m_modelIconList[i].material = isGet ? null:CostumeManager.Instance.GetGreyScaleMaterial();
		}
	}

	public override void Open()
	{
		TMonoSingleton<UIManager>.Instance.PopUpOpen();
		TMonoSingleton<UIManager>.Instance.uiNotice.SetBestScoreActive (false);
		loadGetInfo ();
		// The worn outfit's enum value is used directly as the icon and data index.
		m_currentModelId = (int)CostumeManager.Instance.CurrentOutfitType;
		SetCurrentmodelInfo (m_currentModelId);
		fixCurrentScroll (m_currentModelId);
		// At open, previous and new focus are the same index, so SetCurrentmodelInfo hides and
		// then re-shows that icon. This call hides it again so it is not drawn under the focus
		// image.
		iconSetVisible (m_modelIconList [m_currentModelId], false);
		base.Open();
	}

	public override void Close()
	{
		TMonoSingleton<UIManager>.Instance.PopUpClose();
		TMonoSingleton<UIManager>.Instance.UiBingo.Close ();
		base.Close();
	}

	private void OnScrollValueChanged(Vector2 vec2)
	{
		// The quarter-spacing bias shifts each slice boundary forward. With 5 models, x = 0.5
		// gives (0.5 + 0.0625) / 0.2 = 2.81, so the index is 2.
		int modelPosId = Mathf.FloorToInt ((vec2.x+m_stepPosX*0.25f)/m_modelPosStepX);
		// An x below 0 or above 1 can give an index outside the list, so only valid indices that
		// differ from the current focus redraw the panel.
		if (modelPosId >= 0 && modelPosId <= CostumeManager.kModelMax - 1 && modelPosId != m_currentModelId) {
			SoundManager.Instance.PlaySound (SoundType.kFxList_focus);
			SetCurrentmodelInfo (modelPosId);
		}

		// A change under 0.00005 counts as settled and snaps the view onto the current model. The
		// first and last models are never snapped.
		if (m_currentModelId != 0 && m_currentModelId != CostumeManager.kModelMax - 1 && Mathf.Abs (vec2.x - m_preModelFocusPosX) < 0.00005f) {
			fixCurrentScroll(m_currentModelId);
		}
		m_preModelFocusPosX = vec2.x;
	}

	void fixCurrentScroll(int index){
		// With a step of 0.2 and index 2, this gives 0.111 + 2 × 0.188 = 0.487.
		m_modelScrollRect.horizontalNormalizedPosition = 0.111f + index * (m_modelPosStepX-0.012f);
	}

	private void SetCurrentmodelInfo(int modelNumId)
	{
		// This swap has to run before m_currentModelId is overwritten below, because it uses the
		// old value to re-show the previously focused icon.
		iconSetVisible(m_modelIconList[modelNumId], false);
		iconSetVisible(m_modelIconList[m_currentModelId], true);

		m_imgFocusModel.sprite = m_modelIconList[modelNumId].sprite;
		// Copying the material keeps an unowned model greyed in the focus image.
		m_imgFocusModel.material = m_modelIconList[modelNumId].material;
		m_aniFocusModel.Play (kModelIconZoomIn);

		m_currentModelId = modelNumId;

		m_outfitModel.sprite = OutfitModelBodys [m_currentModelId];
		m_outfitModelHead.sprite = OutfitModelHeads [m_currentModelId];

		bool isGet = CostumeManager.Instance.GetOutfitlList [m_currentModelId];
		m_bearLockSet.SetActive (!isGet);

		// Outfit data is indexed by the same model id as the icons and sprites.
		OutfitData outfitData = DataManager.Instance.OutfitDataStorage.OutfitDataPack [modelNumId];
		m_modelName.text = DataManager.Instance.stringBagStorage.GetString(outfitData.name);
		// The effect label key is "item.effect." followed by the effect type's integer value.
		m_modelOption.text = DataManager.Instance.stringBagStorage.GetString("item.effect." + (int)outfitData.effectType);
		// Literal backslash-n pairs in the stored description become real line breaks.
		m_textDescription.text = DataManager.Instance.stringBagStorage.GetString(outfitData.description).Replace("\\n","\n");
		m_modelName.font = DataManager.Instance.stringBagStorage.GetFont(outfitData.name);
		m_modelOption.font = DataManager.Instance.stringBagStorage.GetFont("item.effect." + (int)outfitData.effectType);
		m_textDescription.font = DataManager.Instance.stringBagStorage.GetFont(outfitData.description);
		// Model 0 gets no value suffix on its effect label.
		if (m_currentModelId != 0) {
			// These effect types hold fractions and are shown as percentages, so 0.15 becomes "
			// +15%". Other types append the raw value.
			if (outfitData.effectType == ItemEffectType.kAttackDamage || outfitData.effectType == ItemEffectType.kBossClearBonus || outfitData.effectType == ItemEffectType.kBossGaugeValue || outfitData.effectType == ItemEffectType.kCoinBonus || outfitData.effectType == ItemEffectType.kScoreBonus) {

				m_modelOption.text = m_modelOption.text + " +" + Mathf.RoundToInt (outfitData.effectValue * 100).ToString () + "%";
			} else {
				m_modelOption.text = m_modelOption.text + " +" + outfitData.effectValue;
			}
		}
		// All three buttons are hidden first so that exactly one branch below re-shows one of
		// them.
		m_btSelected.SetActive (false);
		m_btSelect.SetActive (false);
		m_btPurchase.SetActive (false);

		// A "level" condition shows the mission level number. Any other value is treated as a
		// string table key, and only that branch changes the font.
		if (outfitData.unlockCondition.Equals("level")) {
			m_textLvMission.text = "Mission Lv." + outfitData.unlockLevel.ToString ();
		}else{
			m_textLvMission.text = DataManager.Instance.stringBagStorage.GetString (outfitData.unlockCondition);
			m_textLvMission.font = DataManager.Instance.stringBagStorage.GetFont (outfitData.unlockCondition);
		}


	
		// The worn outfit shows Selected, an owned one shows Select, and anything else shows
		// Purchase with its store price.
		if ((int)CostumeManager.Instance.CurrentOutfitType == modelNumId) {
			m_btSelected.SetActive (true);
		} else if(CostumeManager.Instance.GetOutfitlList [modelNumId]) {
			m_btSelect.SetActive (true);
		} else {
			m_btPurchase.SetActive (true);
			if (CostumeManager.Instance.GetOutfitlList [modelNumId]) {
				m_purchaseText.text = "Select";
			} else {
				// The product is picked by model id plus a fixed offset, and a second offset value
				// is passed along with it.
				m_purchaseText.text = TMonoSingleton<DRABEROPurchaseManager>.Instance.GetProductPrice(TMonoSingleton<DRABEROPurchaseManager>.Instance.ItemProductList[m_currentModelId+54],m_currentModelId+55);
			}
		}
	}

	private void iconSetVisible(Image img, bool isVisible){
		// Hiding is done through alpha, so the icon stays active and keeps its place in the grid.
		img.color = new Color (1, 1, 1, isVisible ? 1.0f : 0.0f);
	}

	public void OnClickExit()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);
		Close();
		TMonoSingleton<UIManager>.Instance.UiReady.Open ();

			
	}

	public void OnClickChange()
	{
		SoundManager.Instance.PlaySound(SoundType.kFxButton);


		// Makes the focused model the worn outfit and goes back to the ready screen.
		CostumeManager.Instance.ChangeCurrentOutfit ((OutfitType)m_currentModelId);
		TMonoSingleton<UIManager>.Instance.UiReady.Open ();
		Close();

	}

	public void OnClickBuymodel()
	{
		// The same id-plus-offset lookup as the price label.
		string tProductId =TMonoSingleton<DRABEROPurchaseManager>.Instance.ItemProductList[m_currentModelId+54];
		// The callback is registered before Purchase starts. It reads m_currentModelId when it
		// runs, not when the purchase begins. On failure nothing changes.
		TMonoSingleton<DRABEROPurchaseManager>.Instance.AddPurchaseProductCallBackFunc(tProductId, (didSucceed, error) =>
			{
				if (didSucceed) {
					TMonoSingleton<UIManager>.Instance.uiEffect.GetBearEffect((OutfitType)m_currentModelId);
					CostumeManager.Instance.SetOutfitList((OutfitType)m_currentModelId);
					// Ownership is reloaded so the icon loses its grey material, and then the
					// panel is redrawn to swap Purchase for Select.
					loadGetInfo ();
					SetCurrentmodelInfo (m_currentModelId);
				}
			});
		TMonoSingleton<DRABEROPurchaseManager>.Instance.Purchase(tProductId);
	}

	/// <summary>
	/// The head sprite serves as the model's icon.
	/// </summary>
	public Sprite GetModelIcon(int id)
	{
			
		return OutfitModelHeads [id];
	}
}
