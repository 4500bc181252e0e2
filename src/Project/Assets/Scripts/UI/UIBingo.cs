/*
 * Shows the bingo board and animates what a gacha draw earns. Initialize binds the cells
 * Item01–Item49 under Board to ids 1–49 and then closes the panel, and Open refreshes each cell's
 * owned state. After a draw, PlayGetItemBingoAni copies BingoManager's new rewards and plays the
 * drawn cell, then any completed lines. GetRewardItem, called as the animations end, hands out
 * those rewards one at a time and re-enables the gacha buttons once none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelbeLor.Library.Unity;

/// <summary>
/// 아이템 빙고판. 뽑기 아이템 1~36, 줄 보상 37~48, 처음부터 가진 49 의 칸을 가진다
/// </summary>
public class UIBingo : UIBase
{
    const int m_kItemCount = 49;
    const string m_kGetItemAni = "ui_bingo00";
    const string m_kBingoAni = "ui_bingo02";

    UIBingoItem[] m_bingoItems;
    List<int> m_rewardList = new List<int>();

    public override void Initialize()
    {
        base.Initialize();

        m_bingoItems = new UIBingoItem[m_kItemCount];
        for (int i = 0; i < m_kItemCount; ++i)
        {
            // Cell ids are 1-based and the array is 0-based: id 7 sits at index 6 and is found
            // under child Board/Item07.
            m_bingoItems[i] = transform.FindChild("Board/Item" + (i + 1).ToString("00")).GetComponent<UIBingoItem>();
            m_bingoItems[i].Initialize(i + 1);
        }
        Close();
    }

    public override void Open()
    {
        base.Open();
        foreach (UIBingoItem item in m_bingoItems)
        {
            item.ResetAniValues();
            item.LoadGetInfo();
        }
    }

    /// <summary>
    /// 방금 뽑은 아이템 칸을 보여 주고, 채운 줄이 있으면 줄을 보여 준 뒤 보상을 준다
    /// </summary>
    public void PlayGetItemBingoAni()
    {
        // This is a copy, so removing rewards as they are given leaves the manager's list
        // unchanged.
        m_rewardList = new List<int>(TMonoSingleton<BingoManager>.Instance.NewRewardList);
        StartCoroutine(playGetItem(m_bingoItems[TMonoSingleton<GachaManager>.Instance.CurrentGachaId - 1]));
    }

    IEnumerator playGetItem(UIBingoItem item)
    {
        item.PlayGetItemAni();
        yield return StartCoroutine(STSUtility.PlayAndWaitForAnimation(getAnimator(item), m_kGetItemAni));
        item.EndGetItem();

        // With no completed line, the draw ends here and the buttons come back right away.
        if (m_rewardList.Count == 0)
        {
            TMonoSingleton<UIManager>.Instance.UiGacha.ActiveButtons(true);
            yield break;
        }

        List<UIBingoItem> lineItems = new List<UIBingoItem>();
        foreach (int reward in m_rewardList)
        {
            foreach (int itemId in TMonoSingleton<BingoManager>.Instance.GetLineItems(reward))
                lineItems.Add(m_bingoItems[itemId - 1]);
        }

        foreach (UIBingoItem lineItem in lineItems)
        {
            lineItem.PlayBingoAni();
            lineItem.PlayParticle();
        }
        // All line cells start together, but only the first one's animator is awaited before every
        // cell is set to its end state.
        yield return StartCoroutine(STSUtility.PlayAndWaitForAnimation(getAnimator(lineItems[0]), m_kBingoAni));

        foreach (UIBingoItem lineItem in lineItems)
            lineItem.SetAniEndValues();
    }

    /// <summary>
    /// 줄 끝 칸의 애니메이션이 끝나면 불린다: 남은 보상을 하나 주고, 다 주면 뽑기 버튼을 보인다
    /// </summary>
    public void GetRewardItem()
    {
        if (m_rewardList.Count > 0)
        {
            int reward = m_rewardList[0];
            // Rewards are handed out in list order, first entry first.
            m_rewardList.RemoveAt(0);

            m_bingoItems[reward - 1].LoadGetInfo();
            m_bingoItems[reward - 1].PlayBingoAni();
            TMonoSingleton<UIManager>.Instance.UiGacha.PlayRewardItem(reward);
        }

        if (m_rewardList.Count == 0)
            TMonoSingleton<UIManager>.Instance.UiGacha.ActiveButtons(true);
    }

    Animator getAnimator(UIBingoItem item)
    {
        return item.transform.FindChild("ui_bingo").GetComponent<Animator>();
    }
}
