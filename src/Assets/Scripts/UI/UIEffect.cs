/*
 * Finds the in-game effect objects once in Initialize and drives them afterwards: hit, countdown,
 * danger, judgement, result, item texts, game over and ice. Each one is wrapped in an
 * AnimatorEffect that plays its controller's clips in order as the caller feeds in elapsed time.
 * The class also plays the result stars, pooled coin bursts, the rich-boss overlay, the shield
 * flash and the get-bear sequence. Initialize must run first, because every lookup table, the coin
 * pool and every cached component are built there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine.UI;

public class UIEffect : UIBase
{
    // result star
    private const string kResultStar = "fx_result_star01";

    /// <summary>
    /// Methods index this table directly, so a state missing from it throws; EffectSetActive is the
    /// only one that checks first.
    /// </summary>
    private Dictionary<EffectState, AnimatorEffect> m_effect;

    private Dictionary<bool, GameObject> m_judgementList;
    private Dictionary<int, GameObject> m_countList;
    /// <summary>
    /// Keys are the string hash codes of "battle", "lose" and "win"; SetResult hashes its argument
    /// the same way to pick one.
    /// </summary>
    private Dictionary<int, GameObject> m_resultList;

    /// <summary>
    /// Maps how many texts are shown at once (1 to 3) to their screen positions.
    /// </summary>
    private Dictionary<int, Vector3[]> m_fishEffectTextPositionList;

    private Animator[] m_resultStarAni;

    // coineffect
    private int m_coinCurrentCount = 0;
    private Transform m_coinEffect;
    private ObjectPool<Coin> m_coinPool;
    /// <summary>
    /// InitializeCoin reads this flag for each popped coin, so it must be set before PopObject is
    /// called.
    /// </summary>
    private bool m_isBossCoinEffect = false;

    private SpriteRenderer m_richBossEffect;

    // shield effect
    private const string m_kShieldEffect = "shield00";

    private Animator m_BombShieldEffectAni;

    // get bear effect
    private const string m_kGetBearKeyString = "key00";
    private const string m_kGetBearString = "bearBomb";
    private const string m_kGetBearEndString = "bearBack";

    private GameObject m_bearEffect;
    private SpriteRenderer m_bearHeadSpirteRenderer;
    private SpriteRenderer m_bearBodySpirteRenderer;

    private Animator m_getBearKeyAni;
    private Animator m_getBearAni;

    public override void Initialize()
    {
        base.Initialize();

        Transform trans = GameObject.Find("UIEffect").transform;

        Transform hitEffectTransform = trans.FindChild("Hit");
        Transform countEffectTransform = trans.FindChild("Count");
        Transform dangerEffectTransform = trans.FindChild("Danger");
        Transform judgementEffectTransform = trans.FindChild("Judgement");
        Transform resultEffectTransform = trans.FindChild("Result");
        Transform feverEffectTransform = trans.FindChild("FeverText");
        Transform slowEffectTransform = trans.FindChild("SlowText");
        Transform doubleEffectTransform = trans.FindChild("DoubleText");
        Transform gameOverEffectTransform = trans.FindChild("GameOver");
        Transform iceEffectTransform = trans.FindChild("Ice");

        string hitAnimatorString = "fx_text_hit";
        string countAnimatorString = "fx_count";
        string dangerAnimatorString = "fx_text_danger";
        string judgementAnimatorString = "fx_text_decision";
        string resultAnimatorString = "fx_result";
        string feverAnimatorString = "fx_text_item";
        string gameOverAnimatorString = "fx_gameover";
        string iceAnimatorString = "fx_ice00";

        Animator hitAnimator = hitEffectTransform.FindChild(hitAnimatorString).GetComponent<Animator>();
        Animator countAnimator = countEffectTransform.FindChild(countAnimatorString).GetComponent<Animator>();
        Animator dangerAnimator = dangerEffectTransform.FindChild(dangerAnimatorString).GetComponent<Animator>();
        Animator judgementAnimator = judgementEffectTransform.FindChild(judgementAnimatorString).GetComponent<Animator>();
        Animator resultAnimator = resultEffectTransform.FindChild(resultAnimatorString).GetComponent<Animator>();
        Animator feverAnimator = feverEffectTransform.FindChild(feverAnimatorString).GetComponent<Animator>();
        // Slow and Double look up their child and base state with the fever string, so their
        // hierarchies must use that child name.
        Animator slowAnimator = slowEffectTransform.FindChild(feverAnimatorString).GetComponent<Animator>();
        Animator doubleAnimator = doubleEffectTransform.FindChild(feverAnimatorString).GetComponent<Animator>();
        Animator gameOverAnimator = gameOverEffectTransform.FindChild(gameOverAnimatorString).GetComponent<Animator>();
        // The ice child is named "ef_ice", but its AnimatorEffect plays states built from
        // iceAnimatorString.
        Animator iceAnimator = iceEffectTransform.FindChild("ef_ice").GetComponent<Animator>();

        m_resultStarAni = new Animator[3];
        for (int i = 0; i < 3; ++i)
        {
            // The children are named fx_result_star0 to fx_result_star2.
            m_resultStarAni[i] = resultEffectTransform.FindChild("Star/fx_result_star" + i).GetComponent<Animator>();
        }

        m_effect = new Dictionary<EffectState, AnimatorEffect>();
        m_effect.Add(EffectState.kHit, new AnimatorEffect(hitEffectTransform.gameObject, hitAnimator, hitAnimatorString));
        m_effect.Add(EffectState.kCount, new AnimatorEffect(countEffectTransform.gameObject, countAnimator, countAnimatorString));
        m_effect.Add(EffectState.kDanger, new AnimatorEffect(dangerEffectTransform.gameObject, dangerAnimator, dangerAnimatorString));
        m_effect.Add(EffectState.kJudgement, new AnimatorEffect(judgementEffectTransform.gameObject, judgementAnimator, judgementAnimatorString));
        m_effect.Add(EffectState.kResult, new AnimatorEffect(resultEffectTransform.gameObject, resultAnimator, resultAnimatorString));
        m_effect.Add(EffectState.kFever, new AnimatorEffect(feverEffectTransform.gameObject, feverAnimator, feverAnimatorString));
        m_effect.Add(EffectState.kSlow, new AnimatorEffect(slowEffectTransform.gameObject, slowAnimator, feverAnimatorString));
        m_effect.Add(EffectState.kDouble, new AnimatorEffect(doubleEffectTransform.gameObject, doubleAnimator, feverAnimatorString));
        m_effect.Add(EffectState.kGameOver, new AnimatorEffect(gameOverEffectTransform.gameObject, gameOverAnimator, gameOverAnimatorString));
        m_effect.Add(EffectState.kIce, new AnimatorEffect(iceEffectTransform.gameObject, iceAnimator, iceAnimatorString));

        // Scales width by the screen's aspect ratio against 640x1136. A 640x1136 screen gives 0.8;
        // a 1536x2048 screen gives 1136/2048*1536/640*0.8 ≈ 1.065. Height stays 0.95.
        float width = 1136f / Screen.height * Screen.width / 640f * 0.8f;
        float height = 0.95f;
        iceEffectTransform.localScale = new Vector3(width, height, 1f);

        GameObject battleResult = resultAnimator.transform.FindChild("ingame00").gameObject;
        GameObject loseResult = resultAnimator.transform.FindChild("ingame01").gameObject;
        GameObject winResult = resultAnimator.transform.FindChild("ingame02").gameObject;

        m_resultList = new Dictionary<int, GameObject>();
        m_resultList.Add("battle".GetHashCode(), battleResult);
        m_resultList.Add("lose".GetHashCode(), loseResult);
        m_resultList.Add("win".GetHashCode(), winResult);

        GameObject goodText = judgementAnimator.transform.FindChild("Good").gameObject;
        GameObject failText = judgementAnimator.transform.FindChild("fail").gameObject;

        m_judgementList = new Dictionary<bool, GameObject>();
        m_judgementList.Add(true, goodText);
        m_judgementList.Add(false, failText);

        m_countList = new Dictionary<int, GameObject>();

        // Tries count_0 through count_{childCount} and skips names that are absent, so the keys
        // are whichever numbers exist; every one found is switched on.
        for (int i = 0; i <= countAnimator.transform.childCount; ++i)
        {
            Transform childTransform = countAnimator.transform.FindChild("count_" + i);

            if (childTransform != null)
            {
                m_countList.Add(i, childTransform.gameObject);
                childTransform.gameObject.SetActive(true);
            }
        }

        m_fishEffectTextPositionList = new Dictionary<int, Vector3[]>();

        // All texts sit at y 4.23: one at x 0, two at ±0.96, three at -1.95, 0 and 1.95.
        Vector3 effectTextNormalPosition = new Vector3(0f, 4.23f, 0f);

        Vector3[] effectTextMiddleAll = new Vector3[] { effectTextNormalPosition };
        Vector3[] effectTextMiddleLeftAndRight = new Vector3[] { new Vector3(-0.96f, 4.23f, 0f), new Vector3(0.96f, 4.23f, 0f) };
        Vector3[] effectTextLeftAndRightMiddle = new Vector3[] { new Vector3(-1.95f, 4.23f, 0f), effectTextNormalPosition, new Vector3(1.95f, 4.23f, 0f) };

        m_fishEffectTextPositionList.Add(1, effectTextMiddleAll);
        m_fishEffectTextPositionList.Add(2, effectTextMiddleLeftAndRight);
        m_fishEffectTextPositionList.Add(3, effectTextLeftAndRightMiddle);

        m_coinEffect = trans.FindChild("CoinEffect").transform;

        m_richBossEffect = trans.FindChild("CoinBossEffect").GetComponent<SpriteRenderer>();

        m_BombShieldEffectAni = trans.FindChild("ShieldEffect/shield").GetComponent<Animator>();

        m_isBossCoinEffect = false;
        // CreateCoin and InitializeCoin are handed to the pool; the flag is cleared just above so
        // popped coins start in normal mode.
        m_coinPool = new ObjectPool<Coin>(30, CreateCoin, InitializeCoin);

        m_bearEffect = trans.FindChild("GetBearEffect").gameObject;
        m_bearHeadSpirteRenderer = m_bearEffect.transform.FindChild("BearBack/BearIcon/HeadSprite").GetComponent<SpriteRenderer>();
        m_bearBodySpirteRenderer = m_bearEffect.transform.FindChild("BearBack/BearIcon/BodySprite").GetComponent<SpriteRenderer>();
        m_getBearAni = m_bearEffect.transform.FindChild("BearBack").GetComponent<Animator>();
        m_getBearKeyAni = m_bearEffect.transform.FindChild("key").GetComponent<Animator>();

        // Passing false hides every effect, including the result, as well as the rich-boss
        // overlay.
        DisableAll(false);
    }

    public AnimatorEffect GetEffectInfo(EffectState _state)
    {
        return m_effect[_state];
    }

    public bool IsEffectActive(EffectState _state)
    {
        return m_effect[_state].GetTransform().gameObject.activeSelf;
    }

    /// <summary>
    /// The suffix is appended to the effect's base state name; the empty default plays the base
    /// state itself.
    /// </summary>
    public void EffectSetActive(EffectState _state, bool _isAct, string _animatorString = "")
    {
        if (!m_effect.ContainsKey(_state)) return;

        m_effect[_state].SetActive(_isAct, _animatorString);
    }

    /// <summary>
    /// The list's count selects the position set, and entry i takes slot i, so only lists of 1 to 3
    /// states have positions.
    /// </summary>
    public void SetEffectTransform(List<EffectState> activeEffectStateList)
    {
        for (int i = 0; i < activeEffectStateList.Count; ++i)
        {
            m_effect[activeEffectStateList[i]].GetTransform().localPosition = m_fishEffectTextPositionList[activeEffectStateList.Count][i];
        }
    }

    /// <summary>
    /// Adds _time to the effect's clock. If the clock has passed the end of the current clip, the
    /// next clip plays. Returns false only once the last clip has finished and the effect is
    /// hidden; otherwise it returns true.
    /// </summary>
    public bool IsEndFishEffect(EffectState _state, float _time)
    {
        bool isEnd = true;
        m_effect[_state].Update(_time);

        if (m_effect[_state].IsHit())
        {
            isEnd = m_effect[_state].NextAnimation();
        }

        return isEnd;
    }

    /// <summary>
    /// Stretches or shrinks the effect's middle clip so its three clips last _time in total.
    /// </summary>
    public void SetFishEffectHitTime(EffectState _state, float _time)
    {
        m_effect[_state].SetHitTime(_time);
    }

    public void SetJugementText(bool _isSuccess)
    {
        bool isFail = !_isSuccess;

        m_judgementList[true].SetActive(_isSuccess);
        m_judgementList[false].SetActive(isFail);
    }

    public void SetCountNumber(float _time)
    {
        // Rounds up, so 2.3 shows count 3 until the time drops to 2.0; a number with no matching
        // child leaves the display unchanged.
        int time = Mathf.CeilToInt(_time);

        if (!m_countList.ContainsKey(time)) return;

        foreach (KeyValuePair<int, GameObject> pair in m_countList)
        {
            bool isSetActive = pair.Key == time;
            pair.Value.SetActive(isSetActive);
        }
    }

    public void SetResult(string str)
    {
        // An unknown string matches no key, so all three result objects are turned off.
        int hashCode = str.GetHashCode();

        foreach (KeyValuePair<int, GameObject> pair in m_resultList)
        {
            pair.Value.SetActive(pair.Key == hashCode);
        }
    }

    public void IceClose()
    {
        // Restarts the animator and plays only the final clip; the step index is not changed.
        m_effect[EffectState.kIce].LastAnimation();
    }

    public void DisableAll(bool _isBossAct)
    {
        foreach (KeyValuePair<EffectState, AnimatorEffect> animeffect in m_effect)
        {
            // When the boss flag is set, the result effect stays as it is and all other effects
            // are hidden.
            if (_isBossAct == true && animeffect.Key == EffectState.kResult)
            {
            }
            else
            {
                EffectSetActive(animeffect.Key, false);
            }
        }

        SetRichBossEffectActive(false);
    }

    /// <summary>
    /// Enables the effect object, the star parent and all three animators before the coroutine
    /// starts playing them.
    /// </summary>
    public void PlayResultStar(int starValue)
    {
        gameObject.SetActive(true);
        m_resultStarAni[0].transform.parent.gameObject.SetActive(true);

        for (int i = 0; i < 3; ++i)
        {
            m_resultStarAni[i].enabled = true;
        }

        StartCoroutine(CoPlayResultStar(starValue));
    }

    /// <summary>
    /// The first star plays after 0.4 s and each later one 0.2 s after the previous, so 3 stars
    /// play at 0.4, 0.6 and 0.8 s; starValue must not exceed 3.
    /// </summary>
    private IEnumerator CoPlayResultStar(int starValue)
    {
        for (int i = 0; i < starValue; i++)
        {
            if (i == 0)
            {
                yield return new WaitForSeconds(0.4f);
            }
            else
            {
                yield return new WaitForSeconds(0.2f);
            }
            m_resultStarAni[i].Play(kResultStar);
        }

        yield return null;
    }

    /// <summary>
    /// Turns off the three animators and hides their shared parent, which PlayResultStar shows
    /// again.
    /// </summary>
    public void StopResultStar()
    {
        for (int i = 0; i < 3; ++i)
        {
            m_resultStarAni[i].enabled = false;
        }

        m_resultStarAni[0].transform.parent.gameObject.SetActive(false);
    }

    #region CoinEffect
    void InitializeCoin(Coin coin)
    {
        coin.gameObject.SetActive(true);
        coin.ResetValuse(m_isBossCoinEffect);
    }

    /// <summary>
    /// Loads the coin prefab and puts it under the coin container, hidden until the pool hands it
    /// out.
    /// </summary>
    Coin CreateCoin()
    {
        GameObject coin = Instantiate(ResourceManager.Instance.Load<GameObject>("Prefabs/Coin"));

        coin.transform.parent = m_coinEffect;
        coin.SetActive(false);

        Coin resultCoin = coin.GetComponent<Coin>();
        resultCoin.InitRigidbody();
        return resultCoin;
    }

    /// <summary>
    /// Disables every coin the pool holds, then hides the container.
    /// </summary>
    public void SetCoinEffectDisable()
    {
        foreach (Coin coin in m_coinPool.m_objectPoolList)
        {
            coin.Disable();
        }
        m_coinEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be run as a coroutine. It pops 45 coins and pauses after coins 0, 15 and 30, each pause
    /// a random 0 to 0.2 s.
    /// </summary>
    public IEnumerator coinAni()
    {
        m_coinEffect.gameObject.SetActive(true);

        SoundManager.Instance.PlaySound(SoundType.kFxCoinFree);
        m_isBossCoinEffect = false;
        for (int i = 0; i < 45; ++i)
        {
            m_coinPool.PopObject();

            if (i % 15 == 0)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(0, 200) * 0.001f); // 코인 간격은 0 ~ 0.2초
            }

        }
    }

    /// <summary>
    /// With the default coinNum of 0 no coins are popped, but the container is still shown and the
    /// camera still shakes.
    /// </summary>
    public void BossCoinEffect(ClawDirection direc = ClawDirection.kInvalid, int coinNum = 0)
    {
        m_coinEffect.gameObject.SetActive(true);
        m_isBossCoinEffect = true;

        for (int i = 0; i < coinNum; i++)
            m_coinPool.PopObject();

        iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.1f);
    }

    /// <summary>
    /// Acts only when the state changes. The overlay gets sorting order -9 while shown and 0 when
    /// hidden.
    /// </summary>
    public void SetRichBossEffectActive(bool isActive)
    {
        if (m_richBossEffect.gameObject.activeSelf != isActive)
        {
            if (isActive)
                m_richBossEffect.sortingOrder = -9;
            else
                m_richBossEffect.sortingOrder = 0;

            m_richBossEffect.gameObject.SetActive(isActive);
        }
    }
    #endregion

    #region pang
    public void PlayShieldEffect()
    {
        SoundManager.Instance.PlaySound(SoundType.kFxShield);
        m_BombShieldEffectAni.transform.parent.gameObject.SetActive(true);
        m_BombShieldEffectAni.Play(m_kShieldEffect);
    }
    #endregion

    /// <summary>
    /// Sets the bear sprites by the outfit's enum value and blocks touch input. When the "bearBack"
    /// wait in STSUtility.PlayAndWaitForAnimation calls back, it hides the effect and unblocks
    /// touch.
    /// </summary>
    public void GetBearEffect(OutfitType oType)
    {
        m_bearBodySpirteRenderer.sprite = UIManager.Instance.UIOutfit.OutfitModelBodys[(int)oType];
        m_bearHeadSpirteRenderer.sprite = UIManager.Instance.UIOutfit.OutfitModelHeads[(int)oType];

        m_bearEffect.SetActive(true);
        if (gameObject.activeSelf == false)
        {
            this.gameObject.SetActive(true);
        }

        UIManager.Instance.UITouchDisable(true);

        m_getBearKeyAni.Play(m_kGetBearKeyString);
        m_getBearAni.Play(m_kGetBearString);
        StartCoroutine(STSUtility.PlayAndWaitForAnimation(m_getBearAni, m_kGetBearEndString,
            () =>
            {
                m_bearEffect.SetActive(false);
                UIManager.Instance.UITouchDisable(false);
            }));
    }
}

/// <summary>
/// Plays one effect's clips in sequence from its own time counter rather than reading the
/// animator's state. Clip names and lengths are read once from the controller when the object is
/// built.
/// </summary>
public class AnimatorEffect
{
    private GameObject m_parent;
    private Animator m_animator;
    private AnimationStateInfo[] m_animationStateInfo;

    /// <summary>
    /// m_index is the clip now playing; m_hitTime is the time elapsed since the last
    /// SetActive(true).
    /// </summary>
    private int m_index;
    private float m_hitTime;

    private string m_animatorString;

    public AnimatorEffect(GameObject _parent, Animator _animator, string _animatorString)
    {
        m_parent = _parent;
        m_animator = _animator;
        m_animatorString = _animatorString;
        AnimationClip[] clips = m_animator.runtimeAnimatorController.animationClips;

        m_animationStateInfo = new AnimationStateInfo[clips.Length];
        for (int i = 0; i < clips.Length; ++i)
        {
            m_animationStateInfo[i] = new AnimationStateInfo(clips[i].name, clips[i].length);
        }
    }

    /// <summary>
    /// Deactivation only hides the parent. Activation plays the base state plus the suffix and
    /// restarts timing at clip 0.
    /// </summary>
    public void SetActive(bool _isAct, string _animatorString)
    {
        m_parent.SetActive(_isAct);

        if (!_isAct) return;

		Debug.Log("<color=darkblue>" + m_animatorString + _animatorString + "</color>");
        m_animator.Play(m_animatorString + _animatorString);

        m_hitTime = 0f;
        m_index = 0;
    }

    public Transform GetTransform()
    {
        return m_parent.transform;
    }

    public void Update(float dt)
    {
        m_hitTime += dt;
    }

    public float GetHitTime()
    {
        return m_hitTime;
    }

    /// <summary>
    /// Sums the lengths of clips 0 through m_index. With clips of 0.5, 1.0 and 0.3 s at index 1, it
    /// is true once 1.5 s have passed, and false after the last clip.
    /// </summary>
    public bool IsHit()
    {
        if (m_index >= m_animationStateInfo.Length)
        {
            return false;
        }

        float time = 0;

        for (int i = 0; i <= m_index; ++i)
        {
            time += m_animationStateInfo[i].StateLength;
        }

        return (m_hitTime >= time);
    }

    /// <summary>
    /// Needs at least three clips. A total of 2.0 s with clips 0 and 2 at 0.5 and 0.3 s sets clip 1
    /// to 1.2 s.
    /// </summary>
    public void SetHitTime(float time)
    {
        m_animationStateInfo[1].StateLength = time - m_animationStateInfo[0].StateLength - m_animationStateInfo[2].StateLength;
    }

    /// <summary>
    /// Moves to the next clip. Past the last one it hides the parent and returns false instead of
    /// playing anything.
    /// </summary>
    public bool NextAnimation()
    {
        ++m_index;

        if (m_index >= m_animationStateInfo.Length)
        {
            m_parent.transform.gameObject.SetActive(false);
            return false;
        }

        m_animator.Play(m_animationStateInfo[m_index].StateName);
        return true;
    }

    public void LastAnimation()
    {
        m_animator.Rebind();
        m_animator.Play(m_animationStateInfo[m_animationStateInfo.Length - 1].StateName);
    }
}

/// <summary>
/// Name and length of one clip; StateLength is a public field so SetHitTime can rewrite it.
/// </summary>
public class AnimationStateInfo
{
    public string StateName;
    public float StateLength;

    public AnimationStateInfo(string _stateName, float _stateLength)
    {
        StateName = _stateName;
        StateLength = _stateLength;
    }
}
