using UnityEngine;

/// <summary>
/// 모든 화면의 기본. 열려 있음 = gameObject.activeSelf
/// </summary>
public class UIBase : MonoBehaviour
{
    public IUIPopUp m_popUp;

    public virtual void Initialize()
    {
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
