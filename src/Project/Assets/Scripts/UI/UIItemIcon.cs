/*
 * Shows one item icon on a single Image, in colour when the user's item list holds the id and in
 * greyscale otherwise. Initialize must run first, and the getters expose the current sprite and
 * material.
 */
using PelbeLor.Library.Unity;
using UnityEngine;
using UnityEngine.UI;
public class UIItemIcon : MonoBehaviour
{
    private Image m_imageIcon;
    private int m_itemId;
    private bool m_isGetitem;
  
    public void Initialize(int itemId)
    {
        this.m_imageIcon = GetComponent<Image>();
     
        m_itemId = itemId;
        
        this.m_imageIcon.sprite = TMonoSingleton<CostumeManager>.Instance.GetItemIconSprite(itemId);

        this.LoadGetInfo(); // 인게임의 빙고에 필요함.
    }

    public void LoadGetInfo()
    {
        this.m_isGetitem = TMonoSingleton<UserManager>.Instance.GetItemList.Contains(m_itemId);
        
        if (m_isGetitem == true)
        {
            this.m_imageIcon.material = null;

        }
        else
        {
            this.m_imageIcon.material = TMonoSingleton<CostumeManager>.Instance.GetGreyScaleMaterial();
        }
    }

    public bool IsGetItem()
    {
        return m_isGetitem;
    }

    public Sprite GetSprite()
    {
        return m_imageIcon.sprite;
    }

    public Material GetMaterial()
    {
        return m_imageIcon.material;
    }

    public void SetVisible(bool isVisible)
    {
        // This hides the icon through alpha only, so the owned state and material stay unchanged.
        this.m_imageIcon.color = new Color(1, 1, 1, isVisible == true ? 1 : 0);
    }
}
