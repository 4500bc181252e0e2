using System.Collections.Generic;
using PelbeLor.Library.Unity;

/// <summary>
/// 아이템 빙고판: 뽑기 아이템 1~36 이 6 × 6 판을 이룬다.
/// 가로줄 r 을 모으면 보상 아이템 37 + r, 세로줄 c 를 모으면 43 + c 를 준다.
/// </summary>
public class BingoManager : TMonoSingleton<BingoManager>
{
    const int m_kBoardSize = 6;
    const int m_kBoardItemMax = m_kBoardSize * m_kBoardSize;
    const int m_kRowRewardStart = m_kBoardItemMax + 1;
    const int m_kColumnRewardStart = m_kRowRewardStart + m_kBoardSize;

    List<int> m_newRewardList;

    /// <summary>
    /// 마지막 BingoCheck 로 새로 받은 보상 아이템 (UIBingo 가 보여 준다)
    /// </summary>
    public List<int> NewRewardList { get { return m_newRewardList; } }

    public override void Initialize()
    {
        m_newRewardList = new List<int>();
    }

    /// <summary>
    /// UserManager.AddGetItem 다음에 부른다. 아이템이 채운 줄의 보상을 준다
    /// </summary>
    public void BingoCheck(int itemId)
    {
        m_newRewardList.Clear();

        if (itemId < 1 || itemId > m_kBoardItemMax)
            return;

        int row = (itemId - 1) / m_kBoardSize;
        int column = (itemId - 1) % m_kBoardSize;

        if (isLineComplete(row * m_kBoardSize + 1, 1))
            giveReward(m_kRowRewardStart + row);

        if (isLineComplete(column + 1, m_kBoardSize))
            giveReward(m_kColumnRewardStart + column);
    }

    /// <summary>
    /// 그 보상 아이템을 주는 줄의 아이템들
    /// </summary>
    public List<int> GetLineItems(int rewardId)
    {
        List<int> items = new List<int>();
        bool isRow = rewardId < m_kColumnRewardStart;
        int first = isRow ? (rewardId - m_kRowRewardStart) * m_kBoardSize + 1 : rewardId - m_kColumnRewardStart + 1;
        int step = isRow ? 1 : m_kBoardSize;

        for (int i = 0; i < m_kBoardSize; ++i)
            items.Add(first + i * step);

        return items;
    }

    bool isLineComplete(int first, int step)
    {
        for (int i = 0; i < m_kBoardSize; ++i)
        {
            if (!UserManager.Instance.GetItemList.Contains(first + i * step))
                return false;
        }
        return true;
    }

    void giveReward(int rewardId)
    {
        if (UserManager.Instance.GetItemList.Contains(rewardId))
            return;

        UserManager.Instance.AddGetItem(rewardId);
        m_newRewardList.Add(rewardId);
    }
}
