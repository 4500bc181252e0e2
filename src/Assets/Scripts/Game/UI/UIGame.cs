/*
 * Drives the in-game heads-up display: the score label, the boss bar or boss state panel, the
 * timer, the boost icons, a boss speech bubble, a user-boss picture and a friend panel. Initialize
 * finds every child by a fixed hierarchy path, initializes the three sub-panels and creates
 * m_timer, so it must run before any other method. UpdateScore animates the label from its current
 * text to the new score through m_timer's two callbacks, which share m_start and m_dest. Open
 * reads GameManager's boss-battle flag to choose which boss panel to show, and reads BoostManager
 * to set the boost icons.
 */
using UnityEngine;
using UnityEngine.UI;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class UIGame : UIBase
{
    private const string m_scoreAnimatorString = "Score";
    private const string m_kAniUserBossPicture = "userbossPicture_play";
    /// <summary>
    /// Duration handed to m_timer.Start for each score count.
    /// </summary>
    private const float m_kScoreUpdatetime = 0.1f;
    private const string m_kStrFBAppear = "GameFBPictureAni_appear";
    private const string m_kStrFBDisAppear = "GameFBPictureAni_disappear";

    private UIBossState m_uiBossState;
    private UIBossBar m_uiBossBar;
    private UITimer m_uiTimer;
    private Text m_lbScore;

    private float m_hitTime;

    private Animator m_scoreAnimator;
    private UpdateTimer m_timer;
    /// <summary>
    /// Endpoints of a score count. m_start is the number shown when UpdateScore was called and
    /// m_dest is the target. OnScoreUpdate reads both, and OnScoreUpdateFinish reads m_dest.
    /// </summary>
    private int m_start;
    private int m_dest;

    // Boss talk
    private Text m_bossTalk;

    private Image m_boostScore;
    private Image m_boostStamina;
    private Image m_boostshield;
    
    // Boss Picture
    private RawImage m_userBossImage;
    private Animator m_userBossPictureAni;
    private Text m_userBossName;

    private Animator m_facebookUserAni;
    private RawImage m_facebookUserImage;
    private Text m_facebookUserScore;

    public UIBossState GetUIBossState
    {
        get
        {
            return m_uiBossState;
        }
    }

    public UIBossBar GetUIBossBar
    {
        get
        {
            return m_uiBossBar;
        }
    }

    public UITimer GetUITimer
    {
        get
        {
            return m_uiTimer;
        }
    }

    override public void Initialize()
    {
        base.Initialize();

        // FindChild returns null for a renamed or moved child, and the chained GetComponent then
        // throws, so these paths must match the prefab hierarchy.
        m_scoreAnimator = transform.FindChild(m_scoreAnimatorString).GetComponent<Animator>();
        m_lbScore = transform.FindChild("LbScore").GetComponent<Text>();

        m_uiBossBar = transform.FindChild("UIBossBar").GetComponent<UIBossBar>();
        m_uiBossBar.Initialize();
        m_uiBossState = transform.FindChild("UIBossState").GetComponent<UIBossState>();
        m_uiBossState.Initialize();
        m_uiTimer = transform.FindChild("UITimer").GetComponent<UITimer>();
        m_uiTimer.Initialize();
        m_bossTalk = transform.FindChild("BossTalkBox/TextTalk").GetComponent<Text>();
        // The bubble is hidden by switching off TextTalk's parent box. OpenBossTalk and
        // CloseBossTalk test that same parent's activeSelf.
        m_bossTalk.transform.parent.gameObject.SetActive(false);

        m_start = 0;
        m_dest = 0;

        m_boostScore = transform.FindChild("BoostSet/ImageScore").GetComponent<Image>();
        m_boostStamina = transform.FindChild("BoostSet/ImageStamina").GetComponent<Image>();
        m_boostshield = transform.FindChild("BoostSet/ImageShield").GetComponent<Image>();

        m_userBossImage = transform.FindChild("UserScreen/UserBossImage").GetComponent<RawImage>();
        // The Animator sits on the image's parent, and the boss name text is found beneath that
        // Animator's object.
        m_userBossPictureAni = m_userBossImage.transform.parent.GetComponent<Animator>();
        m_userBossName = m_userBossPictureAni.transform.FindChild("Back/Text").GetComponent<Text>();

        m_facebookUserAni = transform.FindChild("FaceBookFriendPanel").GetComponent<Animator>();
        m_facebookUserImage = transform.FindChild("FaceBookFriendPanel/RawImage").GetComponent<RawImage>();
        m_facebookUserScore = transform.FindChild("FaceBookFriendPanel/Text").GetComponent<Text>();
        // m_timer only exists after this line, so calling UpdateScore before Initialize fails.
        m_timer = new UpdateTimer();
    }

    public void UpdateScore(int score)
    {
        // The start value is parsed back from the label, so a count that was cut off resumes from
        // whatever is shown. Text that isn't an integer makes int.Parse throw.
        m_start = int.Parse(m_lbScore.text);
        m_dest = score;

        // Any earlier count is stopped before a new one starts toward the newest score.
        m_timer.Stop();
        m_timer.Start(m_kScoreUpdatetime, OnScoreUpdateFinish, OnScoreUpdate);

        // The same string serves as both the child's name and the animation state played on it.
        m_scoreAnimator.Play(m_scoreAnimatorString);
    }

    private void OnScoreUpdateFinish()
    {
        // Writes m_dest exactly, because the per-step values in OnScoreUpdate are truncated and
        // can stop short of it.
        m_lbScore.text = m_dest.ToString();
    }

    private void OnScoreUpdate(float t, float per)
    {
        // Linear interpolation, truncated by the int cast. With start 100, dest 205 and per 0.5,
        // the result is 100 + 105 * 0.5 = 152.5, shown as 152.
        m_lbScore.text = ((int)(m_start + (m_dest - m_start) * per)).ToString();
    }

    public void SetScore(int score)
    {
        // Sets the label with no count. Because UpdateScore parses the label, this value becomes
        // the start of the next count.
        m_lbScore.text = score.ToString();
    }

    override public void Open()
    {
        base.Open();
        CloseBossTalk();
        // A boss battle shows the boss state panel and hides the boss bar. Any other round does
        // the reverse.
        if (TMonoSingleton<GameManager>.Instance.IsBossBattle())
        {
            GetUIBossBar.Close();
            m_uiBossState.Open();
        }
        else
        {
            GetUIBossBar.Open();
            m_uiBossState.Close();
        }
        InitBoostValue();
    }

    public void UpdateBoostBomb()
    {
        // The shield icon is opaque while the shield boost is in use and dimmed to alpha 0.2
        // otherwise. Its active state is left unchanged.
        float alpha = (TMonoSingleton<BoostManager>.Instance.GetBoostUse(BoostType.kShield)) ? 1f : 0.2f;
        m_boostshield.color = new Color(1f, 1f, 1f, alpha);
    }

    public void InitBoostValue()
    {
        // The score and stamina icons are shown only when their boost is in use.
        m_boostScore.gameObject.SetActive(TMonoSingleton<BoostManager>.Instance.GetBoostUse(BoostType.kScore));
        m_boostStamina.gameObject.SetActive(TMonoSingleton<BoostManager>.Instance.GetBoostUse(BoostType.kStamina));
        float alpha = (TMonoSingleton<BoostManager>.Instance.GetBoostUse(BoostType.kShield)) ? 1f : 0.2f;
        m_boostshield.color = new Color(1f,1f,1f, alpha);
        // The shield icon is active only when the shield boost is in use, so the 0.2 alpha shows
        // only after UpdateBoostBomb dims an icon that is already active.
        m_boostshield.gameObject.SetActive(TMonoSingleton<BoostManager>.Instance.GetBoostUse(BoostType.kShield));
    }

    override public void Close()
    {
        // Both boss panels are closed before the base close, whichever one was open.
        GetUIBossBar.Close();
        m_uiBossState.Close();
        base.Close();
    }

    public void SetFBUser(Texture faceTexture, int score, bool isInit = false)
    {
        // Outside the first setup, the panel first plays its disappear state. playFBUserAni, with
        // faceTexture and score captured by the lambda, is then handed to a coroutine from
        // STSUtility.SleepEndEvent along with 0.5f.
        if (isInit == false)
        {
            // The object is switched off and on again before Play, as is also done in
            // playFBUserAni.
            m_facebookUserAni.gameObject.SetActive(false);
            m_facebookUserAni.gameObject.SetActive(true);
            m_facebookUserAni.Play(m_kStrFBDisAppear);
            Debug.Log("m_facebookUserAni.Play(m_kSTrFBDisAppear);");
            StartCoroutine(STSUtility.SleepEndEvent(() => playFBUserAni(faceTexture, score), 0.5f));
        }
        else
        {
            playFBUserAni(faceTexture, score);
        }
    }

    public void SetFBBestScore(int score = -1)
    {
        // A score of -1 (the default) only replays the appear animation. Any other value only
        // rewrites the score text.
        if (score == -1)
            m_facebookUserAni.Play(m_kStrFBAppear);
        else
            m_facebookUserScore.text = score.ToString();
    }

    private void playFBUserAni(Texture faceTexture, int score)
    {
        m_facebookUserImage.texture = faceTexture;
        m_facebookUserScore.text = score.ToString();
        m_facebookUserAni.gameObject.SetActive(false);
        m_facebookUserAni.gameObject.SetActive(true);
        m_facebookUserAni.Play(m_kStrFBAppear);
    }

    public void OpenBossTalk()
    {
        // An open bubble keeps its current line. Otherwise a speech key is drawn from the current
        // boss model's list, and both its text and its font are looked up by that key.
        if (m_bossTalk.transform.parent.gameObject.activeSelf)
            return;
        var speech = RandomUtil<string>.GenerateProbResult(
            TMonoSingleton<DataManager>.Instance.BossModelDataStorage.BossModelDataPack[TMonoSingleton<GameManager>.Instance.BossModelId].BossSpeechList);
        m_bossTalk.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString(speech);
        m_bossTalk.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont(speech);
            m_bossTalk.transform.parent.gameObject.SetActive(true);
    }

    public void CloseBossTalk()
    {
        // The box is switched off only when it is active.
        if (m_bossTalk.transform.parent.gameObject.activeSelf)
            m_bossTalk.transform.parent.gameObject.SetActive(false);
    }

    public void PlayUsrePictureAni()
    {
        m_userBossPictureAni.Play(m_kAniUserBossPicture);
    }

    public void SetUserBossImage(Texture2D tex, string userBossName)
    {
        m_userBossImage.texture = tex;
        m_userBossName.text = userBossName;
    }

    public void OnClickPause()
    {
        // Plays the button sound, then opens the pause popup held by UIManager.
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);
        TMonoSingleton<UIManager>.Instance.uiPopUpPause.Open();
    }
}
