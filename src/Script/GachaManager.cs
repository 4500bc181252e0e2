/*
 * Picks a costume item id, either by a weighted random draw over UserManager's probability list or
 * directly when an item is bought. It then records the id with the user and checks it against the
 * bingo board. The animation controller is created lazily from the GachaSet prefab on first
 * access.
 */
using System.Collections.Generic;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;

public class GachaManager : TMonoSingleton<GachaManager>
{
    public const int KItemMaxIndex = 50;

    private bool m_isBuyItem;
    private int m_currentGachaId;
    private GachaAniController m_aniController;
    private bool m_isAniControllerLoaded;

    public bool IsBuyItem
    {
        get { return m_isBuyItem; }
    }

    public int CurrentGachaId
    {
        get { return m_currentGachaId; }
    }

    public GachaAniController AniController
    {
        get
        {
            // The controller is built and initialized on first access only; Initialize clears the
            // flag beforehand.
            if (!m_isAniControllerLoaded)
                loadAniController();

            return m_aniController;
        }
    }
    public override void Initialize()
    {
        RandomUtil<int>.GenerateProbResult(new List<int>() { 0 });
        m_isAniControllerLoaded = false;
    }

    void loadAniController()
    {
        m_aniController = Instantiate(ResourceManager.Instance.Load<GameObject>("Prefabs/GameScene/GachaSet")).GetComponent<GachaAniController>();
        m_aniController.Initialize();
        m_isAniControllerLoaded = true;
    }

    public int getGacha(int itemNum = 0)
    {
        float probSum = 0;
        int result = 0;

        // itemNum 0 means a random draw; any other value is treated as a bought item id.
        if (itemNum == 0)
        {

            m_isBuyItem = false;

            foreach (float p in UserManager.Instance.GetItemProbList)
            {
                probSum += p;
            }

            // Example: weights 1 and 3 give a sum of 4. A draw of 2.5 passes the first cumulative
            // value of 1 and stops at 4, which yields id 2.
            float selectedProb = Random.Range(0f, probSum);
            float cumulativeProb = 0;
            int itemId = 0;

            foreach (float p in UserManager.Instance.GetItemProbList)
            {
                cumulativeProb += p;
                // The id is incremented before the comparison, so the first weight maps to id 1;
                // with an empty list the result stays 0.
                ++itemId;

                if (selectedProb <= cumulativeProb)
                {
                    result = itemId;
                    break;
                }
            }
        }
        // 구매아이템(인덱스로)
        else
        {
            m_isBuyItem = true;
            result = itemNum;
            GoogleAnalyticsV4.getInstance().LogEvent("Costume", "Buy Item ID: " + result, "buyItem", 2002);
        }
        m_currentGachaId = result;
        // Both branches record the id and run the bingo check using the id just stored in
        // m_currentGachaId.
        UserManager.Instance.AddGetItem(result);
        BingoManager.Instance.BingoCheck(GachaManager.Instance.CurrentGachaId);

        return result;
    }
}
