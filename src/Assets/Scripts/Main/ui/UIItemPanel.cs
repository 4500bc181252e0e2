/*
 * Browses 50 costume items in a horizontal ScrollRect. Initialize clones the ItemIcon template
 * once per index. A scroll position maps to an index through m_itemPosStepX (1/48), and the center
 * of item i is i * step - step / 2. SetCurrentItemInfo moves the focus: it swaps icon visibility,
 * shows the item's sprite enlarged with its name and effect, and enables one of the Selected,
 * Select or Purchase buttons. Buying looks up the product at item id minus one, registers a
 * callback and then starts the purchase; on success it opens the gacha panel and closes this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using PelbeLor.Library;
using PelbeLor.Library.Unity;



public class UIItemPanel : UIBase
{
    /// <summary>
    /// Template cloned once per item. Each clone must carry a UIItemIcon component.
    /// </summary>
    public GameObject ItemIcon;
    private List<UIItemIcon> m_itemIconList;
    private Transform m_ItemPanelGrid;
    /// <summary>
    /// Normalized scroll distance between neighbouring icons, 1/48 ≈ 0.0208. For item 10 the center
    /// is 10/48 - 1/96 = 19/96 ≈ 0.198.
    /// </summary>
    private float m_itemPosStepX;
    
    private int m_currentItemId;
    private readonly string kItemIconZoomIn = "ItemIconZoomIn";
    // Animator category
    private Animator m_aniFocusItem;

    // UI Image category
    private Image m_imgFocusItem;

    private ScrollRect m_itemScrollRect;
    private float m_preItemFocusPosX;

    // button
    private GameObject m_btPurchase;
    private GameObject m_btSelected;
    private GameObject m_btSelect;

    // Text
    private Text m_itemName;
    private Text m_itemOption;
    private Text m_purchaseText;

    override public void Initialize()
    {
        m_popUp = new UIPopUp(gameObject, 1, this.OnClickExit);
        m_ItemPanelGrid = transform.FindChild("PanelBack/PanelItem/ItemGrid");
        m_imgFocusItem = transform.FindChild("PanelBack/PanelItem/ImgFocusItem").GetComponent<Image>();
        m_aniFocusItem = m_imgFocusItem.gameObject.GetComponent<Animator>();

        m_btPurchase = transform.FindChild("PanelBack/PanelDescription/Buttons/BtBuyPurchase").gameObject;
        m_btSelected = transform.FindChild("PanelBack/PanelDescription/Buttons/BtSelected").gameObject;
        m_btSelect = transform.FindChild("PanelBack/PanelDescription/Buttons/BtSelect").gameObject;

        m_itemName = transform.FindChild("PanelBack/PanelDescription/TextItemName").GetComponent<Text>();
        m_itemOption = transform.FindChild("PanelBack/PanelDescription/TextItemOption").GetComponent<Text>();

        m_purchaseText = m_btPurchase.transform.FindChild("PurchaseText").GetComponent<Text>();

        m_itemIconList = new List<UIItemIcon>();
        m_itemScrollRect = m_ItemPanelGrid.parent.GetComponent<ScrollRect>();
        m_ItemPanelGrid.GetComponent<RectTransform>().sizeDelta = new Vector3(4960f, 200f);
        m_currentItemId = 0;
        InitItemPanel();
        m_itemPosStepX = 1f / 48f;
    }

    public void InitItemPanel()
    {
        // Icon indices 0 to 49 double as costume data indices. Product lookups use the index minus
        // one.
        for (int i = 0; i < 50; ++i)
        {
            GameObject newItem = Instantiate(ItemIcon);
            newItem.transform.SetParent(m_ItemPanelGrid);
            newItem.transform.localScale = new Vector3(1f, 1f, 1f);
            UIItemIcon itemIcon = newItem.GetComponent<UIItemIcon>();
            itemIcon.Initialize(i);
            m_itemIconList.Add(itemIcon);
        }
    }

    public override void Open()
    {
        TMonoSingleton<UIManager>.Instance.PopUpOpen();
        TMonoSingleton<UIManager>.Instance.uiNotice.SetBestScoreActive(false);

        // Each owned item id indexes m_itemIconList directly, so an id outside 0 to 49 throws.
        foreach(int item in TMonoSingleton<UserManager>.Instance.GetItemList)
        {
            m_itemIconList[item].LoadGetInfo();
        }

        m_currentItemId = TMonoSingleton<UserManager>.Instance.GetCurrentItemId;

        // m_currentItemId already equals the target here. SetCurrentItemInfo therefore hides and
        // then re-shows the same icon, and the line below hides it again.
        SetCurrentItemInfo(m_currentItemId);

        m_itemScrollRect.horizontalNormalizedPosition = m_currentItemId * m_itemPosStepX - m_itemPosStepX / 2f;

        m_itemIconList[TMonoSingleton<UserManager>.Instance.GetCurrentItemId].SetVisible(false);

         base.Open();

        // The bingo panel is placed 200 units down and opened with this panel. Close closes it
        // too.
        TMonoSingleton<UIManager>.Instance.UiBingo.transform.localPosition =
            new Vector3(0f, -200f, 0f);
        TMonoSingleton<UIManager>.Instance.UiBingo.Open();
    }
    public override void Close()
    {
        TMonoSingleton<UIManager>.Instance.PopUpClose();
        TMonoSingleton<UIManager>.Instance.UiBingo.Close();
        base.Close();
    }

    private void OnScrollValueChanged(Vector2 vec2)
    {
        // Inverts the center formula. x = 19/96 gives (19/96 + 2/96) / (2/96) = 10.5, truncated to
        // index 10.
        var focusIndex = (int)((vec2.x + m_itemPosStepX) / m_itemPosStepX);
        if (focusIndex >= 0 && focusIndex < 50 && focusIndex != m_currentItemId)
        {
            TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxList_focus, false);
            SetCurrentItemInfo(focusIndex);
        }

        // Once the position moves less than 0.00005 between calls, the view snaps to the focused
        // item's center. Items 0 and 49 are exempt.
        if (m_currentItemId != 0 && m_currentItemId != 49 && Mathf.Abs(vec2.x - m_preItemFocusPosX) < 0.00005f)
        {
            m_itemScrollRect.horizontalNormalizedPosition = m_currentItemId * m_itemPosStepX - m_itemPosStepX / 2f;
        }

        m_preItemFocusPosX = vec2.x;
    }


    public void ChangeScrollItem(int itemIndex)
    {
        StartCoroutine(ChangeScrollAni(itemIndex));
    }

    private IEnumerator ChangeScrollAni(int itemIndex)
    {
        long startTime = DateTime.UtcNow.Ticks;
        float updateTime = 0f;

        // The distance to the target's center is measured once, at the start.
        float scrollStep = itemIndex * m_itemPosStepX - m_itemPosStepX / 2f - m_itemScrollRect.horizontalNormalizedPosition;

        while (updateTime < 0.3f)
        {
            // Ticks are 100 ns each, so multiplying by 1e-7 gives elapsed seconds.
            updateTime = (DateTime.UtcNow.Ticks - startTime) * 0.0000001f;
            // Each frame adds scrollStep times the total elapsed time times 0.33, so the distance
            // covered depends on frame rate. At a steady 60 fps the additions sum to about 0.94 of
            // scrollStep, and the line after the loop sets the exact center.
            m_itemScrollRect.horizontalNormalizedPosition += scrollStep * updateTime * 0.33f;
            yield return null;
        }
        m_itemScrollRect.horizontalNormalizedPosition = itemIndex * m_itemPosStepX - m_itemPosStepX / 2f;
    }

    private void SetCurrentItemInfo(int itemNumId)
    {
        // Shows the previous icon and hides the new one. This must happen before m_currentItemId
        // is overwritten below.
        m_itemIconList[itemNumId].SetVisible(false);
        m_itemIconList[m_currentItemId].SetVisible(true);
        m_imgFocusItem.sprite = m_itemIconList[itemNumId].GetSprite();
        m_imgFocusItem.material = m_itemIconList[itemNumId].GetMaterial();
        m_aniFocusItem.Play(kItemIconZoomIn);

        m_currentItemId = itemNumId;

        CostumeData costumeData = TMonoSingleton<DataManager>.Instance.costumeDataStorage.CostumeDataPack[itemNumId];
        m_itemName.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString(costumeData.description);
        m_itemName.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont(costumeData.description);
        m_itemOption.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("item.effect." + (int)costumeData.effectType);
        m_itemOption.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("item.effect." + (int)costumeData.effectType);
        // Item 0 gets no value suffix. The listed effect types show a percentage, so effectValue
        // 0.15 appends " +15%". Other types append the raw value.
        if (m_currentItemId != 0)
        {
            if (costumeData.effectType == ItemEffectType.kAttackDamage ||
                costumeData.effectType == ItemEffectType.kBossClearBonus ||
                costumeData.effectType == ItemEffectType.kBossGaugeValue ||
                costumeData.effectType == ItemEffectType.kCoinBonus ||
                costumeData.effectType == ItemEffectType.kScoreBonus)
            {
                m_itemOption.text += " +" + Mathf.RoundToInt(costumeData.effectValue * 100f).ToString() + "%";

            }
            else
            {
                m_itemOption.text += " +" + costumeData.effectValue;
            }
        }

        m_btSelected.SetActive(false);
        m_btSelect.SetActive(false);
        m_btPurchase.SetActive(false);
        // The item the user has equipped shows Selected. An owned item shows Select. Anything else
        // shows Purchase, with the price of the product at itemNumId - 1.
        if (TMonoSingleton<UserManager>.Instance.GetCurrentItemId == itemNumId)
        {
            m_btSelected.SetActive(true);
        }
        else if (m_itemIconList[itemNumId].IsGetItem())
        {
            m_btSelect.SetActive(true);
        }
        else
        {
            m_btPurchase.SetActive(true);  
            m_purchaseText.text = TMonoSingleton<DRABEROPurchaseManager>.Instance.GetProductPrice(
                TMonoSingleton<DRABEROPurchaseManager>.Instance.ItemProductList[itemNumId - 1],itemNumId);
        }

    }

    public void OnClickExit()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);
        Close();
        TMonoSingleton<UIManager>.Instance.UiReady.Open();
    }

    public void OnClickChange()
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);
        // Equips the focused item, returns to the ready screen and closes this popup.
        TMonoSingleton<CostumeManager>.Instance.ChangeCostume(m_currentItemId);
        TMonoSingleton<UIManager>.Instance.UiReady.Open();
        Close();
    }

    public void OnClickBuyItem()
    {
        // The product list is offset by one from item ids, so item 1 maps to entry 0.
        string productId = TMonoSingleton<DRABEROPurchaseManager>.Instance.ItemProductList[m_currentItemId-1];

        // The callback is registered before Purchase is called. It reads m_currentItemId when it
        // runs, not when it is registered. On failure it does nothing.
        TMonoSingleton<DRABEROPurchaseManager>.Instance.AddPurchaseProductCallBackFunc(
            productId, delegate(bool didSucceed, string error)
            {
                if (didSucceed)
                {
                    TMonoSingleton<UIManager>.Instance.UiGacha.Open();
                    TMonoSingleton<GachaManager>.Instance.getGacha(m_currentItemId);

                    TMonoSingleton<UIManager>.Instance.UiGacha.TouchButtonEnable();
                    TMonoSingleton<GachaManager>.Instance.AniController.PlayBuyGacha();
                    Close();
                }
            });

        TMonoSingleton<DRABEROPurchaseManager>.Instance.Purchase(productId);
    }
}
