/*
 * Shows the end-of-run result screen: it counts up the score and coin labels, then reveals the
 * navigation, share, invite and reward buttons once the coin count finishes. setBandButtons picks
 * which reward buttons to show from cooldown timestamps, coin balance and achievements, and it
 * runs again after each coin grant through endGetCoin. Video rewards go through VideoPlay and
 * VideoFinish to CoinUpdate, while box opening hands off to the gacha screen. Sharing captures a
 * screenshot, writes a PNG and sends an Android share intent. When the app resumes after sharing,
 * the application pause callback can unlock the Lion outfit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PelbeLor;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

/// <summary>
/// 게임 결과 UI
/// </summary>
public class UIResult : UIBase
{
	/// <summary>
	/// Minimum number of seconds between two video free-coin rewards, compared against the user's
	/// FreeCoinTime stamp.
	/// </summary>
	private const int kFreeCoinTime = 300;
	/// <summary>
	/// Length of the daily free-coin cooldown in seconds (24 × 3600).
	/// </summary>
	private const int kFreeDailyCoinTime = 86400;
	/// <summary>
	/// Lower bound for the random daily coin amount.
	/// </summary>
	private const int kFreeCoinMin = 200;
	/// <summary>
	/// Upper bound passed to the integer Random.Range, which excludes it, so daily amounts run from
	/// 200 to 1200.
	/// </summary>
	private const int kFreeCoinMax = 1201;
	/// <summary>
	/// A resume must come more than this many seconds after the share click to count as a completed
	/// share in OnSharePause.
	/// </summary>
	private const int m_kShareLimitSecond = 3;
	/// <summary>
	/// Animator state played on the user-boss picture when a user boss was cleared.
	/// </summary>
	private const string kUserBossAniKey = "ResultUserBoss_play";

	private Text m_lbScore;
	private Text m_lbCoin;
	private Text m_lbBest;
	private GameObject m_renew;
	private Button m_btKamcord;
	private GameObject m_btGotoMain;
	private GameObject m_btInvite;
	private Transform m_bandBtSet;

	private GameObject m_btFreeCoin;
	private GameObject m_btBlindGift;
	private GameObject m_btDailyFreeCoin;
	private GameObject m_btRateUs;

	// UI 표시
	private GameObject m_imgDailyFreeCoin;
	private Text m_DailyFreeCoinTime;

	/// <summary>
	/// Confetti pieces, created once by paperAni and reused on later best scores.
	/// </summary>
	private List<GameObject> m_paperList;
	private DateTime m_preShareClickTime; // pause 바로 직전 클릭 시간

	// 종이 애니메이션 컨테이너
	private Transform m_paperEffect;

	// 개봉 버튼 애니메이션
	private Animator m_AniBlindGift;
	private GameObject m_blindGiftBack;
	/// <summary>
	/// initButtonValues resets this to unit scale every time the screen opens.
	/// </summary>
	private RectTransform m_rectBlindGift; //팝업이기에 (?) 커지지 않도록 원복해야함

	// BindButton during time
	private Animator m_AniDailyCoin;

	/// <summary>
	/// Set by SetRenew and read by setBandButtons as one of the rate-us conditions.
	/// </summary>
	private bool m_isBestScore;

	// Bear
	private Animator m_AniBtRateUs;

	// UI String
	private Text m_lbResultText;
	private Text m_lbScoreText;
	private Text m_lbBestScoreText;
	private Text m_lbCoinText;

	// 유저곰
	// png, 블러화면
	private RawImage m_userBossImage;
	private Animator m_userBossPictureAni;
	private Text m_userBossName;
	private Text m_userShareText;
	/// <summary>
	/// Set by OnClickKamcord and cleared on the first resume handled by OnSharePause, so only a
	/// resume after a share click is treated as a share.
	/// </summary>
	private bool m_isSharePause;

	// 공유 메시지
	private string m_shareMessage;

	// 하이스코어 페이스북
	private Transform m_ScrollMaskRectTransform;
	private GameObject m_btLogin;
	private Text m_textHighScoreTitle;

	public override void Initialize()
	{
		// OnClickGoToMain is handed to the popup helper as its callback.
		m_popUp = new UIPopUp(gameObject, 0, OnClickGoToMain);

		// 점수
		m_lbScore = transform.FindChild("LbScore").GetComponent<Text>();
		// 코인
		m_lbCoin = transform.FindChild("LbCoin").GetComponent<Text>();
		// 최고점수
		m_lbBest = transform.FindChild("LbBestScore").GetComponent<Text>();
		// 최고점수 갱신시 보이는 버튼
		m_renew = transform.FindChild("Renew").gameObject;
		// kamcord record start
		m_btKamcord = transform.FindChild("BtKamcord").GetComponent<Button>();
		// 메인으로 이동
		m_btGotoMain = transform.FindChild("BtGotoMain").gameObject;
		// 친구 초대 버튼
		m_btInvite = transform.FindChild("BtInvite").gameObject;
		// 버튼 set에 딸린 오브젝트들
		m_bandBtSet = transform.FindChild("BandBtSet");
		// The four reward buttons sit under the band set, so setBandButtons can slide them as one
		// group by moving m_bandBtSet.
		m_btFreeCoin = m_bandBtSet.FindChild("BtFreeCoin").gameObject;
		m_btBlindGift = m_bandBtSet.FindChild("BtBlindGift").gameObject;
		m_btDailyFreeCoin = m_bandBtSet.FindChild("BtDailyFreeCoin").gameObject;
		m_btRateUs = m_bandBtSet.FindChild("BtRateUs").gameObject;
		m_AniBtRateUs = m_btRateUs.GetComponent<Animator>();

		// UI 표시
		m_imgDailyFreeCoin = m_bandBtSet.FindChild("ImgDailyFreeCoin").gameObject;
		m_blindGiftBack = m_bandBtSet.FindChild("ImgPopUpBack").gameObject;
		m_DailyFreeCoinTime = m_imgDailyFreeCoin.transform.FindChild("TimeText").GetComponent<Text>();
		m_AniDailyCoin = m_btDailyFreeCoin.GetComponent<Animator>();

		// 종이 이펙트
		m_paperEffect = transform.FindChild("PaperEffect");

		// Open 상자 애니메이션
		m_AniBlindGift = m_btBlindGift.GetComponent<Animator>();
		m_rectBlindGift = m_btBlindGift.GetComponent<RectTransform>();

		m_isBestScore = false;

		// 종이 변수들
		m_paperList = new List<GameObject>();

		// UIString 초기화
		m_lbResultText = transform.FindChild("Background/Result").GetComponent<Text>();
		m_lbScoreText = transform.FindChild("Background/Background/Score").GetComponent<Text>();
		m_lbCoinText = transform.FindChild("Background/Background/Coin").GetComponent<Text>();
		m_lbBestScoreText = transform.FindChild("Background/Background/BestScore").GetComponent<Text>();

		// 유저 곰 photo
		// png 및 블러
		m_userBossImage = transform.FindChild( "UserScreen/UserBossImage" ).GetComponent<RawImage>();
		m_userBossPictureAni = transform.FindChild( "UserScreen" ).GetComponent<Animator>();
		m_userBossName = transform.FindChild( "UserScreen/Back/Text" ).GetComponent<Text>();

		// Share Text
		m_userShareText = transform.FindChild( "MessageBoxBack/Text" ).GetComponent<Text>();

		// 하이스코어 페이스북 점수
		m_ScrollMaskRectTransform = transform.FindChild( "Background/ItemBackPanel/MaskBack" );
		m_btLogin = transform.FindChild( "Background/ItemBackPanel/MaskBack/BtLogin" ).gameObject;

		m_textHighScoreTitle = transform.FindChild( "Background/ItemBackPanel/NameBack/Text" ).GetComponent<Text>();

		// 공유 ios 처리
		TMonoSingleton<SystemManager>.Instance.OnApplicationPauseCallback += OnSharePause;
	}

	public override void Open()
	{
		// Hides every action button so none can be pressed while the score is counting;
		// endValueAni and setBandButtons reveal them again.
		initButtonValues();

		// Notice
		TMonoSingleton<UIManager>.Instance.uiNotice.Open();

		// 음악
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxResult);

		// animation disable
		m_AniBlindGift.enabled = false;
		// Animators stay off until setBandButtons or endGetCoin switch on the one that should draw
		// attention.
		m_AniDailyCoin.enabled = false;
		m_AniBtRateUs.enabled = false;
		m_blindGiftBack.SetActive(false);

		// UI String
		m_lbResultText.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.result");
		m_lbResultText.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.result");
		m_lbScoreText.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.score");
		m_lbScoreText.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.score");
		m_lbCoinText.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.result.coins");
		m_lbCoinText.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.result.coins");
		m_lbBestScoreText.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.bestscore");
		m_lbBestScoreText.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.bestscore");
		m_userShareText.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString( "ui.unlock.update.bubble" );
		m_userShareText.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont( "ui.unlock.update.bubble" );
		m_textHighScoreTitle.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.facebook.highscore.title");
		m_textHighScoreTitle.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.facebook.highscore.title");

		// Clears any share flag left over from an earlier visit, so a resume now is not counted as
		// a share.
		m_isSharePause = false;
		base.Open();
		// Stamps the share clock so the three-second check in OnSharePause has a baseline even
		// before any share click.
		m_preShareClickTime = DateTime.UtcNow;
		m_userShareText.transform.parent.gameObject.SetActive(false);
	}

	public override void Close()
	{
		base.Close();
		m_isSharePause = false;

		// Hides the confetti and stops the coin effect so they do not carry over into the next
		// screen.
		aniReset();
	}

	/// <summary>
	/// result ani object reset
	/// </summary>
	private void aniReset()
	{
		foreach(GameObject paper in m_paperList)
		{
			paper.SetActive(false);
		}

		// 코인 애니메이션 끈다.
		TMonoSingleton<UIManager>.Instance.uiEffect.SetCoinEffectDisable();
	}

	/// <summary>
	/// 버튼 
	/// </summary>
	private void initButtonValues()
	{
		m_btKamcord.gameObject.SetActive(false);
		m_btGotoMain.SetActive(false);
		m_btInvite.SetActive(false);
		m_btFreeCoin.SetActive(false);
		m_btBlindGift.SetActive(false);
		m_btDailyFreeCoin.SetActive(false);
		m_imgDailyFreeCoin.SetActive(false);
		m_btRateUs.SetActive(false);
		m_btLogin.SetActive(false);

		m_rectBlindGift.localScale = Vector3.one;
	}

	/// <summary>
	/// 숫자 에니메이션 진행 및 방장/물고기 조건 이벤트 처리
	/// </summary>
	public void SetValueAni(int score, int fish, int boss, int coin)
	{
		// Both counters run for the same 0.8 s, but only the coin counter gets the end action, so
		// the buttons appear once that one finishes.
		StartCoroutine(updateAni( m_lbScore, score ));
		StartCoroutine(updateAni( m_lbCoin, coin, endValueAni ));

		// facebook
		if( TMonoSingleton<DRABEROFaceBookManager>.Instance.IsLogin )
		{
			m_btLogin.SetActive( false );
			// Pushes the new score first and fills the friends' high-score list from the callback,
			// so the list includes this run.
			TMonoSingleton<DRABEROFaceBookManager>.Instance.UpdateMyScore( score, ()=> TMonoSingleton<UIManager>.Instance.UIFaceBookFriend.LoadDataOpneGridPanel( m_ScrollMaskRectTransform, true ) );
		}
		else
		{
			m_btLogin.SetActive( true );
			// When logged out, the friends' list is hidden and the login button takes its place;
			// OnClickFaceBookLogin and ActionLogin fill it later.
			TMonoSingleton<UIManager>.Instance.UIFaceBookFriend.SetActiveGridPanel( false );
		}
	}

	/// <summary>
	/// 숫자 에니메이션 종료 액션
	/// </summary>
	private void endValueAni()
	{
		// 공유버튼 활성화
		m_btKamcord.gameObject.SetActive(true);

		// 메뉴로 이동 & 친구 초대
		m_btGotoMain.SetActive(true);
		m_btInvite.SetActive(true);
		// The share bubble is shown only while the Lion outfit is still locked, which matches the
		// condition OnSharePause checks before unlocking it.
		if(TMonoSingleton<GameManager>.Instance.IsClearUserBoss)
		{
			// 애니메이션 시작
			playUserBossAni();

			// 공유버튼
			// 코스튬 해금 버블 상태 체크
			if(!TMonoSingleton<CostumeManager>.Instance.GetOutfitlList[(int)OutfitType.Lion])
			{
				// 활성화 및 업데이트
				m_userShareText.transform.parent.gameObject.SetActive( true );
			}
		}

		// set bend button
		setBandButtons();

		// Starts the coin-total animation with no end action; the band buttons are already placed
		// by this point.
		TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(null,0.6f,true);
	}

	/// <summary>
	/// save and share part
	/// </summary>
	private void setBandButtons()
	{
		// 밴드 버튼 초기화
		m_bandBtSet.localPosition = Vector3.zero;

		// 무료 코인 체크
		int banTime = kFreeDailyCoinTime - (Utility.ConvertToUnixTimestamp(DateTime.UtcNow) - TMonoSingleton<UserManager>.Instance.DailyFreeCoinTime);
		
		// banTime is the number of seconds left in the daily cooldown. For example, if the last
		// daily claim was 90000 s ago, banTime = 86400 − 90000 = −3600 and the daily button shows.
		// If it was 79020 s ago, banTime = 7380 and, unless a video reward is available, the label
		// reads "02:03".
		if(banTime < 0)
		{
			// daily coin
			m_btDailyFreeCoin.SetActive(true);
		}
		else if(Utility.ConvertToUnixTimestamp(DateTime.UtcNow) - TMonoSingleton<UserManager>.Instance.FreeCoinTime > kFreeCoinTime)
		{
			// The video button appears only when the ad manager has a provider for this turn;
			// otherwise this slot stays empty.
			if(TMonoSingleton<DRABEROAdManager>.Instance.GetVideoTurn() != DRABEROAdManager.AdsTurn.None)
				m_btFreeCoin.SetActive(true);
		}else
		{
			m_imgDailyFreeCoin.SetActive(true);
			// Hours come from banTime / 3600 and minutes from the remainder / 60. Both are
			// zero-padded, and seconds are dropped.
			m_DailyFreeCoinTime.text = "free coins\nin " + (banTime / 3600).ToString("00") + ":" + (banTime % 3600 / 60).ToString("00");
		}

		// Moves the group 250 to the right of its reset origin. The rate-us or blind-gift branch
		// below moves it back by 250 when a second button is added.
		m_bandBtSet.localPosition = new Vector3(m_bandBtSet.localPosition.x + 250f, -59f, 0);

		// 오픈 버튼, 등급 버튼
		if((TMonoSingleton<UserManager>.Instance.BlindGiftCount == 0 && TMonoSingleton<UserManager>.Instance.GetCoin >= TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).blindGiftCoin) || TMonoSingleton<UserManager>.Instance.DailyFreeCoinTime == 0)
		{
			// When no box has been opened yet and the player can afford one, or the daily coin has
			// never been claimed, the popup backing and the daily-coin animation are turned on to
			// draw attention.
			m_blindGiftBack.SetActive(true);
			m_AniDailyCoin.enabled = true;
		}
		else if(TMonoSingleton<UserManager>.Instance.AchievementList[(int)AchievementType.kConsecutivePerfect] >= 3 && m_isBestScore && TMonoSingleton<UserManager>.Instance.GetBestScore >= 1200)
		{
			// RateUs 버튼)도전과제 - 어려운 길 도전, 순위 갱신
			m_btRateUs.SetActive(true);
			// Rate-us shows for a new best score of at least 1200 with three or more consecutive
			// perfects. It returns early, so the blind-gift button is never shown alongside it.
			m_bandBtSet.localPosition = new Vector3(m_bandBtSet.localPosition.x - 250f, -59f, 0);
			m_AniBtRateUs.enabled = true;
			return;
		}

		// 상자 오픈 버튼
		if(TMonoSingleton<UserManager>.Instance.GetCoin >= TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).blindGiftCoin)
		{
			// The box button shows whenever the coin balance covers the box price from game data
			// row 1.
			m_btBlindGift.SetActive(true);
			m_bandBtSet.localPosition = new Vector3(m_bandBtSet.localPosition.x - 250f, -59f, 0);
		}

    }

	/// <summary>
	/// 베스트 스코어 갱신
	/// </summary>
	/// <param name="best">Best.</param>
	public void SetBest(int best)
	{
		m_lbBest.text = best.ToString();
	}

	/// <summary>
	/// 베스트 스코어 애니 셋팅
	/// </summary>
	/// <param name="isAct">If set to <c>true</c> is act.</param>
	public void SetRenew(bool isAct)
	{
		// setBandButtons reads this flag when the coin count ends, so it must be set before that
		// animation finishes for rate-us to be considered.
		m_isBestScore = isAct;

		if(isAct)
		{
			// Confetti runs only for a new best score; Close hides it again through aniReset.
			StartCoroutine(paperAni());
		}

		m_renew.SetActive(isAct);
	}

	/// <summary>
	/// 메인으로 이동
	/// </summary>
	public void OnClickGoToMain()
	{
		// Ads play only on even play counts and alternate between the two interstitial providers.
		// For example, count 4 gives 4/2 = 2, which is even, so the first provider plays; count 6
		// gives 3, which is odd, so AdMob plays. Odd counts show no ad.
		if(TMonoSingleton<GameManager>.Instance.GamePlayCount % 2 == 0)
		{
			if ( (TMonoSingleton<GameManager>.Instance.GamePlayCount / 2) % 2 == 0 )
				TMonoSingleton<DRABEROAdManager>.Instance.FaceBookInterstitialAdShow();
			else
				TMonoSingleton<DRABEROAdManager>.Instance.ShowAdMobInterstisial(true);
		}

		// sound
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);

		// Input is turned back on before the game UI closes and the ready screen opens.
		TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.gameObject.SetActive(true);
		Close();
		TMonoSingleton<UIManager>.Instance.uiGame.Close();
		TMonoSingleton<UIManager>.Instance.UiReady.Open();

		// Value Reset
		TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.AllObjectDisable();
		// Game-world effects are cleared before the world object is deactivated, so nothing is
		// left running when it comes back.
		TMonoSingleton<UIManager>.Instance.uiEffect.DisableAll(false);
		TMonoSingleton<GameManager>.Instance.gameWorld.character.DisabledAllEffect();
		TMonoSingleton<GameManager>.Instance.gameWorld.gameObject.SetActive(false);
	}

	/// <summary>
	/// 무료 코인 획득
	/// </summary>
	public void OnClickFreeCoin(bool isDaily)
	{
		// 사운드
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);

		// The non-daily path gives coins only after a video, through VideoPlay and then
		// VideoFinish.
		if(isDaily == false)
		{
			VideoPlay ();
		}
		else
		{
			// 하루 코인
			int getCoin;
			// A zero DailyFreeCoinTime means the daily reward has never been claimed, so the fixed
			// dailyCoin amount from game data is used. Later claims get a random 200–1200.
			if(TMonoSingleton<UserManager>.Instance.DailyFreeCoinTime == 0)
				getCoin = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).dailyCoin;
			else
				getCoin = UnityEngine.Random.Range(kFreeCoinMin, kFreeCoinMax);
			
			TMonoSingleton<UserManager>.Instance.ChangeCoin(getCoin);
			// Restarts the 24-hour cooldown that setBandButtons measures banTime against.
			TMonoSingleton<UserManager>.Instance.UpdateDailyFreeCoinTime();
			m_btDailyFreeCoin.SetActive(false);

			// 단순히 코인만 증가 시키줌. 그 menu에서만 사용하게끔 인수제어를 활용함.
			StartCoroutine(TMonoSingleton<UIManager>.Instance.uiEffect.coinAni());

			// endGetCoin rebuilds the band buttons once the coin total finishes animating.
			TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(endGetCoin,0.6f,true);
		}
	}

  // Video Play Handler
  public void VideoPlay()
  {
    // Dispatches to whichever provider the ad manager has selected, passing VideoFinish as the
    // completion callback.
    switch (TMonoSingleton<DRABEROAdManager>.Instance.adsTurn)
    {
    case DRABEROAdManager.AdsTurn.AdColony:
      TMonoSingleton<DRABEROAdManager>.Instance.AdColonyPlay(VideoFinish);
      break;
    case DRABEROAdManager.AdsTurn.UnityAds:
      TMonoSingleton<DRABEROAdManager>.Instance.UnityAdsPlay(VideoFinish);
      break;
    case DRABEROAdManager.AdsTurn.Vungle:
      TMonoSingleton<DRABEROAdManager>.Instance.VunglePlay(VideoFinish);
      break;
    case DRABEROAdManager.AdsTurn.None:
      // With no provider, VideoFinish runs at once with success false. No coins are granted and
      // the button is simply hidden.
      VideoFinish();
      break;
    }
  }

  // Video Finish Handler
  public void VideoFinish(bool success = false)
  {
    switch (TMonoSingleton<DRABEROAdManager>.Instance.adsTurn)
    {
    case DRABEROAdManager.AdsTurn.AdColony:
      // Each provider branch detaches the finish callback before any coins are granted, so a later
      // video does not run it again.
      ADCAdManager.RemoveOnVideoFinishedMethod( VideoFinish );
      if (success)
      {
        // Analytics events are logged for this provider only.
        GoogleAnalyticsV4.getInstance().LogEvent("AdColony", "Successed", "Free Coin", 301);
        CoinUpdate();
      }
      else
      {
        GoogleAnalyticsV4.getInstance().LogEvent("AdColony", "Failed", "Free Coin", 302);
      }
      break;
    case DRABEROAdManager.AdsTurn.UnityAds:
      TMonoSingleton<DRABEROAdManager>.Instance.RemoveFinishFunc();
      if (success)
      {
        CoinUpdate();
      }
      break;
    case DRABEROAdManager.AdsTurn.Vungle:
      TMonoSingleton<DRABEROAdManager>.Instance.RemoveFinishFunc();
      if (success)
      {
        CoinUpdate();
      }
      break;
    }
    // The video button is hidden whatever the outcome; setBandButtons can show it again after the
    // five-minute cooldown.
    m_btFreeCoin.SetActive(false);
  }

  // Coin Update Function
  private void CoinUpdate(){
    // Grants the fixed freeCoin amount from game data row 1, then stamps FreeCoinTime so the
    // 300-second gate in setBandButtons starts over.
    TMonoSingleton<UserManager>.Instance.ChangeCoin(TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).freeCoin);
    TMonoSingleton<UserManager>.Instance.UpdateFreeCoinTime();
    StartCoroutine(TMonoSingleton<UIManager>.Instance.uiEffect.coinAni());
    TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(endGetCoin,0.6f,true);
  }

	/// <summary>
	/// 코인 업데이트 종료 액션
	/// </summary>
	void endGetCoin()
	{
		// Both branches rebuild the band buttons with the new coin balance. For a player who has
		// never opened a box, it also hides the video button and animates the open-box button.
		if(TMonoSingleton<UserManager>.Instance.BlindGiftCount == 0)
		{
			setBandButtons();

			// 개봉버튼
			m_btFreeCoin.SetActive(false);
			m_AniBlindGift.enabled = true;
		}
		else
		{
			setBandButtons();
		}
	}

	/// <summary>
	/// 제품 개봉하기
	/// </summary>
	public void OnClickBlindGift()
	{
		// sound
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton);

		// 매 2번째 플레이 광고
		// 매 2번째 플레이일 때 그 시점에 구매 창을 뛰울 수 없으므로 플레이 엑션 불가능. 따라서 광고로 영향을 미치게 바꿈(소리)
		if(TMonoSingleton<GameManager>.Instance.GamePlayCount % 2 == 0)
			TMonoSingleton<DRABEROAdManager>.Instance.ShowAdMobInterstisial(true);

		// 코인을 빼고 상자 오픈하기
		if(TMonoSingleton<UserManager>.Instance.ChangeCoin(-TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).blindGiftCoin))
		{
			// 캐릭터 상자 마구 흔들기
			TMonoSingleton<GameManager>.Instance.gameWorld.character.StateController.ChangeState(CharacterState.kGacha);

			// Counting the opening here means setBandButtons' "never opened" highlight no longer
			// applies.
			TMonoSingleton<UserManager>.Instance.UpdateBlindGiftCount();

			// 코인 변경 ani
			TMonoSingleton<UIManager>.Instance.uiNotice.UpdateCoin(endGachaCoinAni,0.6f,true);

			// Gacha 데이터 가져오기
			TMonoSingleton<GachaManager>.Instance.getGacha(0);

		}else
		{
			// Buy 창
			TMonoSingleton<UIManager>.Instance.UiPurchase.Open();
		}
	}

	/// <summary>
	/// 등급 주기
	/// </summary>
	public void OnClickRateUs()
	{
		// The button is hidden whether or not a store page opens; only Android and iOS get a store
		// link.
		m_btRateUs.SetActive(false);

		// 등급 주기
		if(Application.platform == RuntimePlatform.Android)
			Application.OpenURL("market://details?id=com.PelbeLor.BigBear");
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL("itms-apps://itunes.apple.com/app/id0000000000");
	}

	/// <summary> 
	/// 코인 업데이트 종료 후 상자 열기 시작
	/// </summary>
	private void endGachaCoinAni()
	{
		// Called as the coin-animation end action from OnClickBlindGift. The gacha screen opens
		// before this result screen closes.
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kBgmMain, true);

		TMonoSingleton<UIManager>.Instance.UiGacha.Open();
		TMonoSingleton<UIManager>.Instance.UiGacha.InsertGachaAni();

		Close();
	}

	/// <summary>
	/// 배경 효과
	/// </summary>
	private IEnumerator paperAni()
	{
		// The first best score creates 45 pieces; later ones reuse the same list, so no new
		// objects are made after the first run.
		int paperCount = 0;

		if(m_paperList.Count == 0)
		{
			// Colour follows index mod 3, so red, yellow and blue each get 15 pieces.
			while(paperCount < 45)
			{
				GameObject obj = UnityEngine.Object.Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<GameObject>("Prefabs/Paper"));
				obj.transform.parent = m_paperEffect;
				initPaper(obj);

				// 색깔 바꾸기
				if(paperCount%3 == 0)
				{
					obj.transform.FindChild("Sprite").GetComponent<SpriteRenderer>().color = new Color(0.9674f, 0.2705f, 0.403f, 1f); // red
				}else if(paperCount%3 == 1)
				{
					obj.transform.FindChild("Sprite").GetComponent<SpriteRenderer>().color = new Color(1f, 0.713f, 0f, 1f); // yellow
				}else
				{
					obj.transform.FindChild("Sprite").GetComponent<SpriteRenderer>().color = new Color(0.094f, 0.729f, 0.894f, 1f); // blue
				}

				paperCount ++;
				m_paperList.Add(obj);
				// A random 0–99 ms pause between pieces staggers the fall.
				yield return new WaitForSeconds(UnityEngine.Random.Range(0, 100) * 0.001f);
			}
		}else
		{		
			foreach(GameObject paper in m_paperList)
			{
				paper.SetActive(true);
				initPaper(paper);
				yield return new WaitForSeconds(UnityEngine.Random.Range(0, 100) * 0.001f);
			}
		}	
	}

	/// <summary>
	/// 배경 효과 리셋
	/// </summary>
	/// <param name="obj">Object.</param>
	private void initPaper(GameObject obj)
	{
		// x runs from −2.0 to about 2.0 and y from 2.8 to about 12.0. Starting above the visible
		// area makes the pieces fall into view; z is fixed at 1.
		obj.transform.position = new Vector3(UnityEngine.Random.Range(-1000, 1000) * 0.002f, UnityEngine.Random.Range(1400, 6000) * 0.002f, 1f);
		// Uniform scale from 0.8 to about 1.55, so pieces vary in size but keep their shape.
		float randomSize = UnityEngine.Random.Range(800, 1550) * 0.001f;
		obj.transform.localScale = new Vector3(randomSize,randomSize,1f);
	}

	/// <summary>
	/// 점수 숫자 증가하는 효과 코루틴
	/// </summary>
	/// <returns>The ani.</returns>
	private IEnumerator updateAni(Text textObject, int value, Action endFunc = null)
	{
		// Elapsed time is measured in wall-clock ticks (10⁷ per second, hence × 1e-7), not game
		// time.
		long startTime = DateTime.UtcNow.Ticks;
		float updateTime = 0f;

		// The count rises linearly over 0.5 s and then holds the final value until 0.8 s. For
		// example, with value 1000 at 0.25 s the label shows 1000 × 0.25 × 2 = 500.
		while(updateTime < 0.8f)
		{
			updateTime = (DateTime.UtcNow.Ticks - startTime) * 1e-7f;

			if(updateTime < 0.5f)
				textObject.text = ((int)(value * updateTime * 2f)).ToString();
			else
				textObject.text = value.ToString();

			// Waits one frame per update so the label redraws each frame.
			yield return null;
		}

		// endAction
		if(endFunc != null)
			endFunc();

		yield return null;
	}

	/// <summary>
	/// 카캠 공유하기
	/// </summary>
	public void OnClickKamcord()
	{
		// Save Time
		m_preShareClickTime = DateTime.UtcNow;

    // Share Logging
    GoogleAnalyticsV4.getInstance().LogEvent("Data", "Share Bear", "Share Bear", 3001);

    // Touch Effect Play
    m_isSharePause = true;

    // Screen Shot
    StartCoroutine( ScreenshotShare() );
	}

  public void OnClickInvite()
  {
    // When the user is logged out, the login runs first and the invite is sent from its completion
    // callback.
    if ( TMonoSingleton<DRABEROFaceBookManager>.Instance.IsLogin )
    {
      inviteFriend();
    }
    else
   {
      TMonoSingleton<DRABEROFaceBookManager>.Instance.Login( () =>
      {
        inviteFriend();
      });
    }

  }

	///<summary>
	/// 친구 초대 뿌리기
	/// </summary>
	private void inviteFriend()
	{
		// 인스톨 이미지 뿌리기
		TMonoSingleton<DRABEROFaceBookManager>.Instance.InviteFirend(result =>{
			// The invite result is only logged; no reward or UI state depends on it.
			if ( null == result.Error )
			{
				// Log Send
				Debug.Log(" inviteFriend ");
			} 
			else
			{
				Debug.Log("InviteFirend Error : " + result.Error);
			}
		});
	}

	/// <summary>
	/// 유저 곰 애니메이션 재생
	/// 유저 곰 사진 애니메이션 이벤트 호출 처리
	/// </summary>
	public void playUserBossAni()
	{
		// Called from endValueAni when a user boss was cleared.
		m_userBossPictureAni.Play( kUserBossAniKey );
	}

	/// <summary>
	/// 유저 곰 정보 업데이트
	/// </summary>
	/// <param name="tex"></param>
	public void SetUserBossImage(Texture2D tex, string userBossName)
	{
		// Supplies the picture and name that ScreenshotShare reuses for the user-boss share.
		m_userBossImage.texture = tex;
		m_userBossName.text = userBossName;
	}


	/// <summary>
	/// Captures or picks the share image, writes it as a PNG under persistentDataPath, and then
	/// starts SaveAndShare with the filled-in message.
	/// </summary>
	private IEnumerator ScreenshotShare()
	{
		// Waits for the end of the frame so ReadPixels reads a fully rendered screen.
		yield return new WaitForEndOfFrame();

	    // Share Text
	    string title = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString( "ui.share.title" );

		Texture2D tex;
	    string shareText;

		// 유저곰 클리어시
		// 유저곰 화면 캡쳐
		if(TMonoSingleton<GameManager>.Instance.IsClearUserBoss)
		{
			// tex, texText 설정
			tex = TMonoSingleton<UserBossManager>.Instance.ShareTexture;

			// MessageS
			shareText = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString( "ui.share.photo" );
			// The boss name comes from the label set by SetUserBossImage.
			shareText = shareText.Replace( "[name]", m_userBossName.text );
		}
		else
		{
			// 현재 스크린 캡쳐
			int width = Screen.width;
			int height = Screen.height;
			// RGB24 without mipmaps, sized to the full screen, to receive the screen capture.
			tex = new Texture2D(width, height, TextureFormat.RGB24, false );

		    // Share Message
		    shareText = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString( "ui.share.score" );
		    // The best score is read from the label that SetBest filled.
		    shareText = shareText.Replace( "[bestScore]", m_lbBest.text );
		    
		    // Read screen contents into the texture
		    tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		    tex.Apply();
		}

	    // Share Message
	    m_shareMessage = shareText.Replace( "[score]", m_lbScore.text );

		// Encode texture into PNG
		byte[] bytes = tex.EncodeToPNG();
		// Only the texture created here for the screen capture is destroyed; the user-boss texture
		// belongs to its manager and is reused.
		if(tex != TMonoSingleton<UserBossManager>.Instance.ShareTexture)
			Destroy(tex);

		// Android
		string path = Application.persistentDataPath + "/MyImage" + DateTime.UtcNow.Ticks.ToString() + ".png";
		File.WriteAllBytes(path, bytes);

	    // Share Subject
	    string subject = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString( "ui.share.title" );

		// The image file is written before the share intent refers to its path.
		StartCoroutine( SaveAndShare( path, title, subject, m_shareMessage ) );
	}

	/// <summary>
	/// 사진 저장 처리
	/// </summary>
	private IEnumerator SaveAndShare(string path, string title, string subject, string text)
	{
		// Waits a frame so the file write above is complete before the intent is built.
		yield return new WaitForEndOfFrame();


		//다만드 이미지 저장후 사진 가러오기
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		// Builds an ACTION_SEND intent for an image, with subject, title and message text attached
		// as extras.
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/*");

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"), text);

		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaClass fileClass = new AndroidJavaClass("java.io.File");
		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
		// The image is attached as EXTRA_STREAM only if the file exists; otherwise text alone is
		// shared.
		bool fileExist = fileObject.Call<bool>("exists");
		Debug.Log("File exist : " + fileExist);
		if(fileExist)
		{
			intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		}

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		// Launches the system share chooser from Unity's current activity.
		currentActivity.Call("startActivity", intentObject);
	}

	/// <summary>
	/// 공유 ios 처리 (핵심 안드로이드는 응답이 돌아옴)
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	public void OnSharePause(bool pauseStatus)
	{
		// 도전과제 처리
		if(m_isSharePause && pauseStatus == false)
		{
			// 터치 이펙트 처리
			m_isSharePause = false;

			// Unlocks the Lion outfit only after a user-boss clear, when the resume comes more
			// than 3 s after the share click and the outfit is still locked. Quicker returns count
			// as cancelled shares.
			if(TMonoSingleton<GameManager>.Instance.IsClearUserBoss)
			{
				// Ani 및 결과에 따른 업데이트 처리
				// 일정시간 이상 뛰어난 상태
				if( (DateTime.UtcNow - m_preShareClickTime).TotalSeconds > m_kShareLimitSecond && !TMonoSingleton<CostumeManager>.Instance.GetOutfitlList[(int)OutfitType.Lion] )
				{
					// 이펙트 처리
					TMonoSingleton<UIManager>.Instance.uiEffect.GetBearEffect( OutfitType.Lion );
					// 데이터 처리
					TMonoSingleton<CostumeManager>.Instance.SetOutfitList( OutfitType.Lion );
					// 레이팅 페이지 비활성화
					m_userShareText.transform.parent.gameObject.SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// Facebook Login
	/// </summary>
	public void OnClickFaceBookLogin()
	{
		// is login
		TMonoSingleton<DRABEROFaceBookManager>.Instance.Login( ActionLogin );
	}

	/// <summary>
	/// Login completion callback. The score is parsed back from the score label, so it uses the
	/// value shown after the count-up.
	/// </summary>
	void ActionLogin()
	{
		// score
		TMonoSingleton<DRABEROFaceBookManager>.Instance.UpdateMyScore( Convert.ToInt32( m_lbScore.text ),
			()=>{
				// btn hide
				m_btLogin.SetActive(false);

				// show scrolling object
				TMonoSingleton<UIManager>.Instance.UIFaceBookFriend.LoadDataOpneGridPanel( m_ScrollMaskRectTransform, true );
			} );

	}
}
