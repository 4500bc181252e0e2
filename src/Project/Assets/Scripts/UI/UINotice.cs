/*
 * Shows the player's coin count and best score. Open copies both from UserManager and decides
 * whether the best-score badge shows. UpdateCoin records the displayed start value and its gap to
 * the stored coins, then starts CoinAni. CoinAni counts the label toward the stored value over
 * limitTime seconds, re-enables touch and runs the caller's callback.
 */
using System;
using System.Collections;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINotice : UIBase
{
    /// <summary>
    /// 보유한 코인
    /// </summary>
    GameObject m_coin;

    /// <summary>
    /// 코인 갯수 텍스트
    /// </summary>
    Text m_lbCoin;

    /// <summary>
    /// 코인 날라가는 위치
    /// </summary>
    Vector3 m_initPos;

    /// <summary>
    /// 베스트 스코어 오브젝트
    /// </summary>
    GameObject m_ImgBestScore;

    /// <summary>
    /// 베스트 스코어 점수표시
    /// </summary>
    Text m_textScore;

    /// <summary>
    /// 터치 활성화 / 비활성화
    /// </summary>
    GameObject m_touchDisabled;

    /// <summary>
    /// 점수
    /// </summary>
    Text m_currentScore;

    /// <summary>
    /// Elapsed seconds of the coin count animation, shared by UpdateCoin and CoinAni. UpdateCoin
    /// sets it to limitTime to skip the animation.
    /// </summary>
    float m_coinUpdateTime;
    long m_coinStartTime;
    /// <summary>
    /// Count shown when the animation starts, and its difference to the stored coin value. The
    /// difference is negative when coins were spent, so the label counts down.
    /// </summary>
    int m_coinStep;
    int m_currentCoin;
    GameObject m_currentScoreSet;

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        this.m_coin = transform.FindChild("Coin").gameObject;
        this.m_lbCoin = m_coin.transform.FindChild("LbCoin").GetComponent<Text>();
        this.m_textScore = transform.FindChild("ImgBest/TextScore").GetComponent<Text>();
        this.m_ImgBestScore = transform.FindChild("ImgBest").gameObject;
    }

    /// <summary>
    /// 팝업 오픈
    /// </summary>
    public override void Open()
    {
        base.Open();

        this.m_lbCoin.text      = TMonoSingleton<UserManager>.Instance.GetCoin.ToString();
        this.m_textScore.text   = TMonoSingleton<UserManager>.Instance.GetBestScore.ToString ();
        // 유저의 코인 표시

        if( !TMonoSingleton<UIManager>.Instance.UiBingo.gameObject.activeSelf )
        {
            this.m_ImgBestScore.SetActive( true );
        }

        if( TMonoSingleton<UIManager>.Instance.uiPopUpContinue.gameObject.activeSelf
            || TMonoSingleton<UIManager>.Instance.UIOutfit.gameObject.activeSelf
            || TMonoSingleton<UIManager>.Instance.UIMission.gameObject.activeSelf )
        {
            this.m_ImgBestScore.SetActive( false );
        }
    }

    public void SetBestScoreActive( bool isActive )
    {
        this.m_ImgBestScore.SetActive( isActive );
    }

    /// <summary>
    /// 팝업 클로즈
    /// </summary>
    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// 코인 업데이트
    /// </summary>
    public void UpdateCoin(Action AniEnd = null, float limitTime = 0.6f, bool touchDisable = true)
    {
        if( touchDisable == true )
        {
            TMonoSingleton <UIManager>.Instance.UITouchDisable(true);
        }

        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxCoinVariation, false);

        if (TMonoSingleton<UserManager>.Instance.GetCoin.ToString() != this.m_lbCoin.text)
        {
            this.m_coinUpdateTime = 0;
            // Starts from the number currently on the label, which Open and CoinAni fill from
            // integer coin values.
            this.m_currentCoin = Convert.ToInt32(this.m_lbCoin.text);
            this.m_coinStep = (TMonoSingleton<UserManager>.Instance.GetCoin - m_currentCoin);
        }
        else
        {
            // The label already matches, so there is nothing to count. CoinAni skips its loop and
            // finishes at once.
            this.m_coinUpdateTime = limitTime;
        }
        TMonoSingleton<UIManager>.Instance.uiNotice.Open();
        StartCoroutine(CoinAni(AniEnd, limitTime));
    }

    IEnumerator CoinAni(Action AniEnd, float limitTime)
    {
        this.m_coinStartTime = System.DateTime.UtcNow.Ticks; // tick
        while ((m_coinUpdateTime) < limitTime)
        {
            // Ticks are 100 ns each, so multiplying by 1e-7 gives seconds. This is wall-clock time
            // and ignores Time.timeScale.
            m_coinUpdateTime = (System.DateTime.UtcNow.Ticks - m_coinStartTime) * 0.0000001f;

            if( m_coinUpdateTime < limitTime * 0.7f )
            {
                // Counts at 1.5 times the linear rate during the first 70% of limitTime. Example,
                // 100 to 200 with limitTime 0.6: at 0.3 s it shows 100 + (int)(100 × 0.3 × 1.5 /
                // 0.6) = 175, and from 0.42 s on it shows the stored 200.
                this.m_lbCoin.text = (m_currentCoin + (int)(m_coinStep * m_coinUpdateTime * 1.5f / limitTime)).ToString();
            } else
            {
                this.m_lbCoin.text = TMonoSingleton<UserManager>.Instance.GetCoin.ToString();
            }
            
            yield return null;
        }
        // Touch is re-enabled here even when UpdateCoin was called with touchDisable false.
        TMonoSingleton<UIManager>.Instance.UITouchDisable(false);

        if (AniEnd != null)
        {
            AniEnd();
        }
    }
}
