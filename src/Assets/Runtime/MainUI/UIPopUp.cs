using System;
using UnityEngine;

/// <summary>
/// 뒤로 가기 키를 받는 팝업. depth 가 높은 것부터 차례로 묻는다
/// </summary>
public interface IUIPopUp
{
    int GetDepth();
    bool OnBackPressed();
}

public enum PopUpType
{
    kCloseSideButton = 1,
    kOnlyOkButton = 4,
}

public enum POPUP_TYPE
{
    kOneButton = 2,
    kTwoButton = 2,
}

public enum PopUpModelType
{
    Bottom = 1,
}

public class UIPopUp : IUIPopUp
{
    GameObject m_owner;
    int m_depth;
    Action m_onBack;

    public UIPopUp(GameObject owner, int depth, Action onBack)
    {
        m_owner = owner;
        m_depth = depth;
        m_onBack = onBack;
    }

    public int GetDepth()
    {
        return m_depth;
    }

    /// <summary>
    /// 열려 있을 때만 뒤로 가기를 처리한다
    /// </summary>
    public bool OnBackPressed()
    {
        if (!m_owner.activeSelf)
            return false;

        m_onBack();
        return true;
    }
}
