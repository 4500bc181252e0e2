/*
 * Shows a boss's portrait, name and HP bar during a boss fight. SetBossHP stores the full HP
 * first, because UpdateBossHP divides the current HP by it to scale the bar. Open then fills in
 * either a user-made boss or a regular boss and plays the boss music. Once the ratio falls to 0.4
 * or below, the portrait switches to its crying sprite and its animator starts. Close drains the
 * bar and stops the music.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBossState : UIBase
{
    private const string kEffectAni = "fx_gage00";

    public Sprite[] BossImg;
    public Sprite[] BossAngryImg;
    public Sprite[] BossCryImg;
    public Sprite[] UserBossImg;

    /// <summary>
    /// Full HP, the denominator for every bar ratio; Initialize sets it to 0 and only SetBossHP
    /// changes it.
    /// </summary>
    private float m_bossHP;

    private int m_initCharacterHP;
    private float m_characterStartPos;
    private List<GameObject> m_characterHPList;

    private Transform m_bossHPBar;
    private Image m_bossImg;
    private Animator m_bossAni;
    private Text m_bossName;
    private int m_bossId;

    private Animator m_aniEffect;

    private RawImage m_rawImageUser;
    private Image m_imgUserBoss;
    private GameObject m_hurtEffect;

    /// <summary>
    /// Write-only; call it before Open, which passes this same value to UpdateBossHP to show a full
    /// bar.
    /// </summary>
    public float SetBossHP
    {
        set { m_bossHP = value; }
    }

    public override void Initialize()
    {
        m_popUp = null;

        m_bossHPBar = transform.FindChild("BossHP/HP");

        m_characterHPList = new List<GameObject>();

        m_bossHP = 0;

        m_bossId = 0;

        Transform trans = transform.FindChild("Boss");
        m_bossImg = trans.FindChild("Img").GetComponent<Image>();
        m_rawImageUser = trans.FindChild("Img/UserBear").GetComponent<RawImage>();
        m_imgUserBoss = trans.FindChild("Img/UserBear/BearHead").GetComponent<Image>();
        m_hurtEffect = trans.FindChild("Img/UserBear/BearHead/HurtEffect").gameObject;
        m_bossImg = trans.FindChild("Img").GetComponent<Image>();
        m_bossName = trans.FindChild("TextName").GetComponent<Text>();
        m_bossAni = m_bossImg.GetComponent<Animator>();

        m_aniEffect = transform.FindChild("ImgEffect").GetComponent<Animator>();
    }

    public void Open(int _bossNum)
    {
        Open();

        m_aniEffect.gameObject.SetActive(false);

        // Keeps the portrait still until UpdateBossHP turns the animator back on at low HP.
        m_bossAni.enabled = false;

        m_bossId = _bossNum;

        if (GameManager.Instance.IsCurrentUserBoss == true)
        {
            m_bossImg.sprite = UIManager.Instance.uiGame.GetUIBossState.BossImg[0];
            // A user boss always uses sprite slot 0, so SetBossAngry and the crying sprite in
            // UpdateBossHP also read index 0.
            m_bossId = 0;

            m_rawImageUser.texture = UserBossManager.Instance.ReSizeFaceTexture;

            // Subtracting kBossStartIndex turns the user boss model id into a zero-based index
            // into UserBossImg.
            m_imgUserBoss.sprite = UIManager.Instance.uiGame.GetUIBossState.UserBossImg[UserBossManager.Instance.CurrentUserBossModelId - UserBossManager.kBossStartIndex];

            m_bossName.text = UserBossManager.Instance.GetUserBossName(UserBossManager.kBossStartIndex);

            m_rawImageUser.gameObject.SetActive(true);
            m_hurtEffect.SetActive(false);
        }
        else
        {
            m_bossImg.sprite = BossImg[_bossNum];

            m_bossName.text = DataManager.Instance.stringBagStorage.GetString(DataManager.Instance.BossModelDataStorage.BossModelDataPack[GameManager.Instance.BossModelId].Name);
            m_bossName.font = DataManager.Instance.stringBagStorage.GetFont(DataManager.Instance.BossModelDataStorage.BossModelDataPack[GameManager.Instance.BossModelId].Name);

            m_rawImageUser.gameObject.SetActive(false);
        }

        m_bossImg.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

        // Passing the full HP gives a ratio of 1 and an unchanged value, so the bar is full and
        // the gauge effect stays hidden.
        UpdateBossHP(m_bossHP);
        SoundManager.Instance.PlaySound(SoundType.kBgmBoss, true);
    }

    public void SetBossAngry()
    {
        m_bossImg.sprite = BossAngryImg[m_bossId];
    }

    public override void Close()
    {
        // A ratio of 0 collapses the bar before the base class closes the UI.
        UpdateBossHP(0f);
        base.Close();

        SoundManager.Instance.StopSound(SoundType.kBgmBoss);
    }

    public void UpdateBossHP(float bossHP)
    {
        // Example: full HP 200 and current 70 give 0.35; zero or negative HP gives 0 without
        // dividing.
        float hpRatio = bossHP <= 0 ? 0 : bossHP / m_bossHP;

        // Any value other than the full HP shows the gauge effect, and only Open hides it again.
        if (bossHP != m_bossHP)
        {
            m_aniEffect.gameObject.SetActive(true);
        }

        Vector3 scale = new Vector3(hpRatio, 1f, 1f);
        m_bossHPBar.localScale = scale;

        // At 0.35, for example, the crying sprite replaces the normal one; the hurt effect is
        // shown for a user boss only, and the animator starts.
        if (hpRatio <= 0.4f)
        {
            m_bossImg.sprite = BossCryImg[m_bossId];

            if (GameManager.Instance.IsCurrentUserBoss == true && m_hurtEffect.activeSelf == false)
            {
                m_hurtEffect.SetActive(true);
            }

            m_bossAni.enabled = true;
        }
    }
}
