/*
 * Shows one bingo-board cell for an item. Initialize caches the child images, animator and
 * particle object, and it must run before any other member. LoadGetInfo then draws the cell in
 * colour or greyscale depending on whether the user's item list holds the id. The play methods
 * swap the static icon for the animator, and SetAniEndValues, which runs when an effect ends, may
 * ask the bingo UI to grant a reward.
 */
using PelbeLor;
using PelbeLor.Library.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIBingoItem : MonoBehaviour
{
    private const int bingoGetItemNum = 36;

    private const string kStrGetGachaAni = "ui_bingo00";
    private const string kStrGetBingoAni = "ui_bingo02";

    private Image m_imgBack;
    private Image m_imgItem;
    private Image m_imgGet;
    private int m_itemId;
    private bool m_isGetitem;

    private Animator m_bingoAni;
    private GameObject m_particleObject;
    private Image m_imgAniItem;

    public bool IsGetitem { get { return m_isGetitem; } }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Initialize( int itemId )
    {
        this.m_imgBack = transform.FindChild( "ImgBack" ).GetComponent<Image>();
        this.m_imgItem = transform.FindChild( "ImgItem" ).GetComponent<Image>();
        this.m_imgGet = transform.FindChild( "ImgGet" ).GetComponent<Image>();
        this.m_bingoAni = transform.FindChild( "ui_bingo" ).GetComponent<Animator>();
        this.m_particleObject = transform.FindChild( "bingo_paticle" ).gameObject;
        // The animated image is found under the animator, so the animator must be looked up first;
        // it gets the same sprite so the effect shows this cell's icon.
        this.m_imgAniItem = m_bingoAni.transform.FindChild( "Image00" ).GetComponent<Image>();

        this.m_itemId = itemId;

        this.m_imgItem.sprite = TMonoSingleton<CostumeManager>.Instance.GetItemIconSprite( itemId );
        this.m_imgAniItem.sprite = this.m_imgItem.sprite;

        // LoadGetInfo hides this mark again if the item is owned, so for id 49 it stays visible
        // only while the item is not yet owned.
        if( itemId == 49 ) { this.m_imgGet.enabled = true; } // 초기 해금 아이템임.
        
        this.LoadGetInfo(); // 인게임의 빙고에 필요함.
    }
    
    public void LoadGetInfo()
    {
        
        this.m_isGetitem = TMonoSingleton<UserManager>.Instance.GetItemList.Contains( this.m_itemId );
        
        // Owned cells clear the material to draw the icon in colour and make the back opaque;
        // unowned cells get the greyscale material and a fully transparent back, and m_imgGet is
        // left as it was.
        if( this.m_isGetitem == true )
        {
            this.m_imgItem.material = null;
            this.m_imgBack.color = new Color( 1, 1, 1, 1 );
            this.m_imgGet.enabled = false;
        } else
        {
            this.m_imgItem.material = TMonoSingleton<CostumeManager>.Instance.GetGreyScaleMaterial();
            this.m_imgBack.color = new Color( 1, 1, 1, 0 );
        }
    }

    public void PlayGetItemAni()
    {
        this.m_imgItem.gameObject.SetActive( false );
        this.m_bingoAni.gameObject.SetActive( true );
        this.m_bingoAni.Play( kStrGetGachaAni );
    }

    public void EndGetItem()
    {
        this.m_imgItem.gameObject.SetActive( true );
        this.m_bingoAni.gameObject.SetActive( false );
    }

    public void PlayBingoAni()
    {
        this.m_bingoAni.gameObject.SetActive( true );
        this.m_bingoAni.Play( kStrGetBingoAni );
    }

    public void PlayParticle()
    {
        this.m_particleObject.SetActive( true );
    }

    public void SetAniEndValues()
    {
        this.m_particleObject.SetActive( false );
        // For example, 12 (12 % 6 == 0) and 33 (over 30, not over 36) call GetRewardItem, while 7
        // and 40 do nothing; above 36, only 48 calls it.
        if( this.m_itemId % 6 == 0 || this.m_itemId > 30 )
        {
            if( this.m_itemId > bingoGetItemNum )
            {
                if( this.m_itemId == 48)
                {
                    TMonoSingleton<UIManager>.Instance.UiBingo.GetRewardItem();
                }
            } else
            {
                TMonoSingleton<UIManager>.Instance.UiBingo.GetRewardItem();
            }
        }
    }

    public void OnClickItem()
    {
        if( TMonoSingleton<UIManager>.Instance.UiItemPanel.gameObject.activeSelf )
        {
            TMonoSingleton<UIManager>.Instance.UiItemPanel.ChangeScrollItem( this.m_itemId );
        }
    }
    
    public void ResetAniValues()
    {
        this.m_particleObject.SetActive( false );
        this.m_bingoAni.gameObject.SetActive( false );
    }
}
