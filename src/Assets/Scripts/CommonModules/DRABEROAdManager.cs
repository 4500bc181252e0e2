using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;

using ChartboostSDK;

using PelbeLor.Library.Unity;

namespace PelbeLor.Library
{
    public class DRABEROAdManager : TMonoSingleton<DRABEROAdManager>
    {
        private const string m_lastAdMobInterstisialTimeKey = "LastAdmobInterstisialTimeAd";
        private const string m_kVungleInitViewTime = "VungleInitViewTime";

        private const int m_kVungleLimitCount = 3;

        private string m_rateUsAppId = string.Empty;

        private bool m_isUseAdMob = false;
        private bool m_isUseChartBoost = false;
		private bool m_isNoAdModeActivate = false;
        private bool m_isInitRateUs = false;
        private bool m_isInitUseUnityAds = false;
        private bool m_isUseFaceBookAd = false;

        public int AdMobInterstiscialMinute = 0;
        private int m_adMobInterstiscialRequestCount = 0;
        public int AdMobInterstiscialDelayCount = 4;
        private float m_kAdmobIntersticialProb = 50.0f;
        private System.DateTime m_lastAdMobInterstisialTime;
        private bool m_isInterstitalLoaded = false;
        private int m_loadInterstitialFailedCount = 0;

        private string m_faceBookBannerAdId = string.Empty;
        private string m_faceBookInterstiscialAdId = string.Empty;

        private AudienceNetwork.AdView m_faceBookAdView = null;
        private AudienceNetwork.InterstitialAd m_faceBookinterstitialAd = null;

        private System.DateTime m_laseVungleViewTime;
        private int m_vungleViewCount;

        private int m_count = 0;

        public bool IsUseAdMob { get { return m_isUseAdMob && !m_isNoAdModeActivate; } }
        public bool IsUseChartBoost { get { return m_isUseChartBoost && !m_isNoAdModeActivate; } }
        public bool IsInitRateUs { get { return m_isInitRateUs; } }
        public bool IsUseUnityAds { get { return m_isInitUseUnityAds && !m_isNoAdModeActivate; } }
        public bool IsUseFaceBookAd { get { return m_isUseFaceBookAd && !m_isNoAdModeActivate; } }

        #region AdMob
        private GoogleMobileAds.Api.BannerView m_admobBannerView;
        private GoogleMobileAds.Api.InterstitialAd m_adMobInterstitial;

        private bool m_isBannerLoaded = false;
        private bool m_isInterstitialLoaded = false;

        string m_adMobBannerId;
        string m_adMobInterstitialId;
        #endregion // AdMob


        public override void Initialize()
        {
            if (PlayerPrefs.HasKey(m_lastAdMobInterstisialTimeKey))
            {
                m_lastAdMobInterstisialTime = Utility.ConvertFromUnixTimestamp(PlayerPrefs.GetInt(m_lastAdMobInterstisialTimeKey));
            }
            else
            {
                m_lastAdMobInterstisialTime = System.DateTime.UtcNow.AddMinutes(-AdMobInterstiscialMinute);
                PlayerPrefs.SetInt(m_lastAdMobInterstisialTimeKey, Utility.ConvertToUnixTimestamp(m_lastAdMobInterstisialTime)); 
            }
        }

        public void CheckNoAds()
        {
            if (DRABEROPurchaseManager.Instance.CheckNoAds())
            {
                ActivateNoAds();
            }
        }

        public void ActivateNoAds()
        {
            m_isNoAdModeActivate = true;
        }

        #region Common

        /// <summary>
        ///真っ黒なタッチ広告開始フラグ
        /// </summary>
        private bool m_isNoTouchAdsEnable = false;
        public bool IsNoTouchAdsEnable
        {
            get { return m_isNoTouchAdsEnable && !m_isNoAdModeActivate; }
            set { m_isNoTouchAdsEnable = value; }
        }

        // 再生中
        bool m_isPlaying = false;

        public enum AdsTurn
        {
            None        = 0,
            AdColony    = 1 << 0,
            UnityAds    = 1 << 1,
            Vungle      = 1 << 2,

            // 任意のAdTurnの有無チェック用
            All         = int.MaxValue,
        };

        private AdsTurn m_bitAdsTurn = AdsTurn.None;

        private AdsTurn m_prevAdsTurn = AdsTurn.None;
        public AdsTurn adsTurn { get { return m_prevAdsTurn; } }

        private List<AdsTurn> m_priorityList = null;

        /// <summary>
        /// 動画再生時に全てのオブジェクトに通知したい場合
        /// </summary>
        private System.Action<bool> m_videoFinishAction = null;

        public void InitValue()
        {
            m_bitAdsTurn = AdsTurn.None;
            m_prevAdsTurn = AdsTurn.None;

            m_priorityList = new List<AdsTurn>();
            m_priorityList.Add(AdsTurn.AdColony);
            m_priorityList.Add(AdsTurn.UnityAds);
        }
        #endregion // Common

        #region AdMob
        public void InitAdMob(string bannerId = "", string interstitialId = "")
        {
            m_isUseAdMob = true;
            m_adMobBannerId = bannerId;
            m_adMobInterstitialId = interstitialId;

            if (string.Empty != m_adMobBannerId)
            {
                LoadAdMobBanner();
            }
            if (string.Empty != m_adMobInterstitialId)
            {
                LoadAdMobInterstitial();
            }
        }

        // バナーの準備
        public void LoadAdMobBanner(GoogleMobileAds.Api.AdPosition adPos = GoogleMobileAds.Api.AdPosition.Bottom)
        {
            if (m_admobBannerView == null)
            {
                m_admobBannerView = new GoogleMobileAds.Api.BannerView(m_adMobBannerId, GoogleMobileAds.Api.AdSize.Banner, adPos);

                m_admobBannerView.AdLoaded += OnAdBannerLoaded;
                m_admobBannerView.AdFailedToLoad += OnAdBannerFailedToLoad;
                m_admobBannerView.AdClosed += OnAdMobBannerClosed;
            }

            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
                                                        .Build();

            m_admobBannerView.LoadAd(request);
        }

        // バナー読み込み完了
        public void OnAdBannerLoaded(object sender, System.EventArgs args)
        {
            m_isBannerLoaded = true;

            Debug.Log("OnAdBannerLoaded event received.");
        }

        // バナー読み込み失敗
        public void OnAdBannerFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
        {
            m_isBannerLoaded = false;
            Debug.Log("OnAdBannerFailedToLoad  to load: " + args.Message);
        }

        // バナーを見終わった
        public void OnAdMobBannerClosed(object sender, System.EventArgs args)
        {
            Debug.Log("OnAdMobBannerClosed event received.");
        }

        // Prepare AdMobバナー広告
        public void ShowAdMobBanner(GoogleMobileAds.Api.AdPosition adPos = GoogleMobileAds.Api.AdPosition.Bottom)
        {
            if (!IsUseAdMob)
            {
                return;
            }

            if (string.Empty == m_adMobBannerId)
            {
                Debug.Log("Set AdMobBannerId");
                return;
            }

            if (m_admobBannerView == null)
            {
                LoadAdMobBanner(adPos);

                return;
            }

            if (false == m_isBannerLoaded)
            {
                LoadAdMobBanner();
                return;
            }

            m_admobBannerView.Show();
        }

        // バナー広告を隠す
        public void HideAdMobBanner()
        {
            if (null != m_admobBannerView && m_isBannerLoaded)
            {
                m_admobBannerView.Hide();
            }
        }

        // インタースティシャルの準備
        public void LoadAdMobInterstitial()
        {
            if (m_adMobInterstitial == null)
            {
                m_adMobInterstitial = new GoogleMobileAds.Api.InterstitialAd(m_adMobInterstitialId);

                m_adMobInterstitial.AdLoaded += OnAdInterstitialLoaded;
                m_adMobInterstitial.AdFailedToLoad += OnAdInterstitialFailedToLoad;
                m_adMobInterstitial.AdClosed += OnAdMobInterstitialClosed;
            }

            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
                                                        .Build();
            m_adMobInterstitial.LoadAd(request);
        }

        // インタースティシャル読み込み完了
        public void OnAdInterstitialLoaded(object sender, System.EventArgs args)
        {
            m_isInterstitalLoaded = true;
            m_loadInterstitialFailedCount = 0;

            Debug.Log("OnAdInterstitialLoaded event received.");
        }

        // インタースティシャル読み込み失敗
        public void OnAdInterstitialFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
        {
            m_isInterstitalLoaded = false;

            if (5 > m_loadInterstitialFailedCount)
            {
                LoadAdMobInterstitial();
                ++m_loadInterstitialFailedCount;
            }

            Debug.Log("OnAdInterstitialFailedToLoad  to load: " + args.Message + "Count :" + m_loadInterstitialFailedCount);
        }

        // インタースティシャルを見終わった
        public void OnAdMobInterstitialClosed(object sender, System.EventArgs args)
        {
            m_isInterstitalLoaded = false;
            LoadAdMobInterstitial();

            Debug.Log("OnAdMobInterstitialClosed event received.");
        }

        //インターストシャルが読み込みされているかチェック
        public bool IsInterstitalLoaded()
        {
            return m_isInterstitalLoaded;
        }

        // Prepare AdMobインタースティシャル広告
        public void ShowAdMobInterstisial(bool isForce = false)
        {
            if (!IsUseAdMob)
            {
                return;
            }

            ++m_adMobInterstiscialRequestCount;

            if (!isForce)
            {
                if (1 == m_adMobInterstiscialRequestCount)
                {
                    LoadAdMobInterstitial();
                    return;
                }

                if (false == m_isInterstitalLoaded)
                {
                    return;
                }

                // 連続してポップアップが出ないように制限かける
                if (AdMobInterstiscialDelayCount > m_adMobInterstiscialRequestCount)
                {
                    return;
                }

                if (AdMobInterstiscialMinute >= (System.DateTime.UtcNow - m_lastAdMobInterstisialTime).TotalMinutes)
                {
                    return;
                }

                if (m_kAdmobIntersticialProb < Random.Range(0.0f, 100.0f))
                {
                    return;
                }
                m_adMobInterstitial.Show();
            }
            else
            {
		        // 呼んだ瞬間にInterstitalLoaded以外でreturn をしたら、次回は呼ばれない
		        if (!m_isInterstitalLoaded)
			    {
				    // 読み込み中だった
				    LoadAdMobInterstitial();
			    }
			    else
			    {
                    // もしForceでリトライしたら、問答無用でプッシュ
                    m_adMobInterstitial.Show();
			    }
            }

            m_lastAdMobInterstisialTime = System.DateTime.UtcNow;
            PlayerPrefs.SetInt(m_lastAdMobInterstisialTimeKey, Utility.ConvertToUnixTimestamp(m_lastAdMobInterstisialTime));
            m_adMobInterstiscialRequestCount = 0;
        }
        #endregion // AdMob

        #region ChartBoost
        public void InitChartBoost()
        {
            m_isUseChartBoost = true;

            Chartboost.cacheInterstitial(CBLocation.Default);
            Chartboost.cacheMoreApps(CBLocation.Default);
            Chartboost.cacheRewardedVideo(CBLocation.Default);

            Chartboost.didCloseInterstitial += didCloseInterstitial;
            ChartboostMoreAppCloseFunc(didCloseMoreApps);
        }

        void didCloseMoreApps(CBLocation location)
        {
            if (!EventSystem.current.enabled)
            {
                EventSystem.current.enabled = true;
                SystemManager.Instance.Resume();
            }
            Debug.Log(location.ToString() + "didCloseMoreApps");
        }

        void didCloseInterstitial(CBLocation location)
        {
        }
        #endregion // ChartBoost

        #region ChartBoost-Interstitial
        public void ShowChartBoostInterstiscial()
        {
            if (!IsUseChartBoost)
            {
                return;
            }
            Chartboost.showInterstitial(CBLocation.Default);
        }
        #endregion // ChartBoost-Interstitial

        #region ChartBoost-MoreApps
        public void ShowChartBoostMoreApps()
        {
            Debug.Log("Show More Apps 1");
            Debug.Log("Show More Apps 2");
            Chartboost.showMoreApps(CBLocation.Default);
        }
        #endregion // ChartBoost-MoreApps

        #region ChartBoost-Video
        // Prepare ChartBoostビデオ広告
        public void ShowChartBoostVideo()
        {
            if (!IsUseChartBoost)
            {
                return;
            }
            Chartboost.showRewardedVideo(CBLocation.Default);
        }
        #endregion // ChartBoost-Video

        #region ChartBoost-InterstitialCallBack
        public void ChartShowInterstitialOpenFunc(System.Action<CBLocation> _didShowInterstitial)
        {
            Chartboost.didDisplayInterstitial += _didShowInterstitial;
        }

        public void ChartShowInterstitialCloseFunc(System.Action<CBLocation> _didCloseInterstitial)
        {
            Chartboost.didCloseInterstitial += _didCloseInterstitial;
        }
        #endregion // ChartBoost

        #region ChartBoost-MoreApps
        public void ChartboostMoreAppOpenFunc(System.Action<CBLocation> _didDisplayMoreApps)
        {
            Chartboost.didDisplayMoreApps += _didDisplayMoreApps;
        }

        public void ChartboostMoreAppCloseFunc(System.Action<CBLocation> _didCloseMoreApps)
        {
            Chartboost.didCloseMoreApps += _didCloseMoreApps;
        }
        #endregion // ChartBoost

        #region UnityAds
        public void InitUnityAds(string appId)
        {
            m_isInitUseUnityAds = true;

            if (Advertisement.isSupported)
            {
                Advertisement.allowPrecache = true;
                Advertisement.Initialize(appId);
                Debug.Log("Unity Ads Init");
            }
            else
            {
                Debug.Log("Platform not supported");
            }
        }

        public bool IsUnityAdsReady(string zone = null)
        {
            Debug.Log("Unity Ads is Ready(" + zone + ") : " + Advertisement.isReady(zone));
            return Advertisement.isReady(zone);
        }

        // unity ads
        public void ShowUnityAds(string zone = null, ShowOptions option = null)
        {
            if (IsUseUnityAds)
            {
                Advertisement.Show(zone, option);
            }
        }

        public void ShowUnityVideoAds(ShowOptions option = null)
        {
            Debug.Log("ShowUnityVideoAds" + IsUseUnityAds);
            if (IsUseUnityAds && IsUnityAdsReady())
            {
                Debug.Log("IsUnityAdsReady : true");
                ShowUnityAds("defaultZone", option);
            }
        }

        public void ShowUnityRewardedAds(ShowOptions option = null)
        {
            Advertisement.Show("rewardedVideoZone", option);
        }
        #endregion // UnityAds

        #region RateUs
        public void InitRateUs(string appId)
        {
            m_isInitRateUs = true;
            m_rateUsAppId = appId;
        }
        #endregion // RateUs

        #region Android BackKey Control
        public bool OnBackPressed()
        {
            return CBExternal.onBackPressed();
        }
        #endregion //Android BackKey Control

        public AdsTurn GetVideoTurn()
        {
            if(IsVungleAdTurn())
            {
                m_prevAdsTurn = AdsTurn.Vungle;
            }
            else
            {
                // 再生アセット取得開始
                m_bitAdsTurn = AdsTurn.None;

                // AdColony
                if (ADCAdManager.IsVideoAvailableByZoneKey(ADCAdManager.Instance.zoneName))
                {
                    m_bitAdsTurn |= AdsTurn.AdColony;
                }

                // UnityAds
                if (IsUnityAdsReady("rewardedVideoZone"))
                {
                    m_bitAdsTurn |= AdsTurn.UnityAds;
                }

                if (m_bitAdsTurn == AdsTurn.None)
                {
                    // 再生アセット無し
                    m_prevAdsTurn = AdsTurn.None;
                }
                else
                {
                    // 今回のプライオリティを調べて自身を後ろへ移す
                    m_prevAdsTurn = CheckPriorityTurn(m_bitAdsTurn);

                    m_priorityList.Remove(m_prevAdsTurn);
                    m_priorityList.Add(m_prevAdsTurn);
                }
            }
            Debug.Log("AdsTurn = " + m_prevAdsTurn.ToString());

            return m_prevAdsTurn;
        }

        private AdsTurn CheckPriorityTurn(AdsTurn bitTurn)
        {
            foreach (AdsTurn turn in m_priorityList)
            {
                if((bitTurn & turn) != 0)
                {
                    return turn;
                }
            }
            return AdsTurn.None;
        }

        ///////////////////////////////////////////////////////////////////////////
        // AdColony
        public void AdColonyPlay(AdColony.VideoFinishedDelegate func)
        {
            GoogleAnalyticsV4.getInstance().LogEvent("AdColony", "Request", "Free Coin", 300);
            ADCAdManager.AddOnVideoFinishedMethod(func);
            ADCAdManager.ShowVideoAdByZoneKey(ADCAdManager.Instance.zoneName, false);
        }
        // UnityAds
        public void UnityAdsPlay(System.Action<bool> func)
        {
            m_videoFinishAction = func;
            GoogleAnalyticsV4.getInstance().LogEvent("UnityAds", "Request", "Free Coin", 200);

            ShowOptions option = new ShowOptions();
            option.pause = true;
            option.resultCallback = result => {
                if (result == ShowResult.Finished)
                {
                    Debug.Log("Success");
                    GoogleAnalyticsV4.getInstance().LogEvent("UnityAds", "Successed", "Free Coin", 201);
                    if(null != m_videoFinishAction)
                    {
                        m_videoFinishAction(true);
                    }
                }
                else
                {
                    Debug.Log("Failed");
                    GoogleAnalyticsV4.getInstance().LogEvent("UnityAds", "Failed", "Free Coin", 202);
                    if(null != m_videoFinishAction)
                    {
                        m_videoFinishAction(false);
                    }
                }
            };

            TMonoSingleton<DRABEROAdManager>.Instance.ShowUnityRewardedAds(option);
        }

        public void SetFinishFunc(System.Action<bool> func)
        {
            m_videoFinishAction = func;
        }

        public void RemoveFinishFunc()
        {
            m_videoFinishAction = null;
        }

        #region Vungle

        public void InitVungle(string vungleAndroidId, string vungleIosId)
        {
            Vungle.init(vungleAndroidId, vungleIosId);
            Vungle.onAdViewedEvent += onAdViewedEvent;
            if (!PlayerPrefs.HasKey(m_kVungleInitViewTime))
            {
                PlayerPrefs.SetInt(m_kVungleInitViewTime, Utility.ConvertToUnixTimestamp(System.DateTime.UtcNow.AddDays(-1)));
            }
        }

        public bool IsVungleAdTurn()
        {
            if (Vungle.isAdvertAvailable())
            {
                if (0 < m_vungleViewCount)
                {
                    return true;
                }
                else
                {
                    if (1 < (System.DateTime.UtcNow - Utility.ConvertFromUnixTimestamp(PlayerPrefs.GetInt(m_kVungleInitViewTime))).TotalDays)
                    {
                        m_vungleViewCount = m_kVungleLimitCount;
                        return true;
                    }
                }
            }

            return false;
        }

        public void VunglePlay(System.Action<bool> endFunc)
        {
            m_videoFinishAction = endFunc;
            Vungle.playAd(true, string.Empty, 1 << 1 | 1 << 2);
            --m_vungleViewCount;

            if (0 >= m_vungleViewCount)
            {
                PlayerPrefs.SetInt(m_kVungleInitViewTime, Utility.ConvertToUnixTimestamp(System.DateTime.UtcNow));
            }
        }

        void onAdViewedEvent(double watched, double length)
        {
            var result = watched / length >= 1;

            Debug.Log("onAdViewedEvent. watched: " + watched + ", length: " + length);
            m_videoFinishAction(result);
        }

        void onAdStartedEvent()
        {
            SystemManager.Instance.Pause();
        }

        void onAdEndedEvent()
        {
            SystemManager.Instance.Resume();
        }
        #endregion // Vungle

        #region FaceBook

        public void InitFaceBookAd(string bannerId = "", string interstitialId = "")
        {
            m_isUseFaceBookAd = true;
            m_faceBookBannerAdId = bannerId;
            m_faceBookInterstiscialAdId = interstitialId;

            if (string.Empty != bannerId)
            {
                FaceBookBannerAdLoad();
            }
            if (string.Empty != interstitialId)
            {
                FaceBookInterstitialAdLoad();
            }
        }

        public void FaceBookBannerAdLoad(bool isCallShow = false)
        {
            if (!IsUseFaceBookAd)
            {
                return;
            }

            if (null == m_faceBookAdView)
            {
                m_faceBookAdView = new AudienceNetwork.AdView(m_faceBookBannerAdId, AudienceNetwork.AdSize.BANNER_HEIGHT_50);
                m_faceBookAdView.Register(gameObject);

                // Set delegates to get notified on changes or when the user interacts with the ad.
                m_faceBookAdView.AdViewDidLoad = delegate ()
                {
#if UNITY_EDITOR
                    Debug.Log("Ad view loaded.");
#else
                    Debug.Log("Ad view loaded.");
                    if (isCallShow)
                    {
                        m_faceBookAdView.Show(AudienceNetwork.Utility.AdUtility.height() - 50);
                    }
#endif
                };

                m_faceBookAdView.AdViewDidFailWithError = delegate (string error)
                {
                    Debug.Log("Ad view failed to load with error: " + error);
                };

                m_faceBookAdView.AdViewWillLogImpression = delegate ()
                {
                    Debug.Log("Ad view logged impression.");
                };

                m_faceBookAdView.AdViewDidClick = delegate ()
                {
                    Debug.Log("Ad view clicked.");
                };

                m_faceBookAdView.LoadAd();
            }
        }

        public void FaceBookBannerAdShow()
        {
            if (!IsUseFaceBookAd)
            {
                return;
            }
            if (null != m_faceBookAdView)
            {
                Debug.Log("AudienceNetwork.Utility.AdUtility.height() - 50 : " + (AudienceNetwork.Utility.AdUtility.height() - 50) + " m_count : " + m_count);
                Debug.Log("Screen.height : " + Screen.height);

                m_faceBookAdView.Show(AudienceNetwork.Utility.AdUtility.height() + m_count * 10);
                ++m_count;
            }
            else
            {
                FaceBookBannerAdLoad(true);
            }
        }

        public void FaceBookBannerAdDispose()
        {
            if (null != m_faceBookAdView)
            {
                m_faceBookAdView.Dispose();
            }
            Debug.Log("AdViewTest was destroyed!");
            m_faceBookAdView = null;
            FaceBookBannerAdLoad();
        }

        public void FaceBookInterstitialAdLoad(bool isCallShow = false)
        {
            if (!IsUseFaceBookAd)
            {
                return;
            }
            if (null == m_faceBookinterstitialAd)
            {
                m_faceBookinterstitialAd = new AudienceNetwork.InterstitialAd(m_faceBookInterstiscialAdId);

                m_faceBookinterstitialAd.Register(gameObject);


                // Set delegates to get notified on changes or when the user interacts with the ad.
                m_faceBookinterstitialAd.InterstitialAdDidLoad = delegate ()
                {
#if UNITY_EDITOR
                    Debug.Log("Interstitial ad loaded.");
#else
                    if (isCallShow)
                    {
                        m_faceBookinterstitialAd.Show();
                    }
                    Debug.Log("Interstitial ad loaded.");
#endif
                };

                m_faceBookinterstitialAd.InterstitialAdDidFailWithError = delegate (string error)
                {
                    Debug.Log("Interstitial ad failed to load with error: " + error);
                };

                m_faceBookinterstitialAd.InterstitialAdWillLogImpression = delegate ()
                {
                    Debug.Log("Interstitial ad logged impression.");
                };

                m_faceBookinterstitialAd.InterstitialAdDidClick = delegate ()
                {
                    Debug.Log("Interstitial ad clicked.");
                };
                m_faceBookinterstitialAd.interstitialAdDidClose = delegate ()
                {
                    Debug.Log("Interstitial ad clicked.");
                    m_faceBookinterstitialAd = null;;
                    FaceBookInterstitialAdLoad();
                };
                m_faceBookinterstitialAd.LoadAd();
            }
        }

        public void FaceBookInterstitialAdShow()
        {
            if (!IsUseFaceBookAd)
            {
                return;
            }
            if (null != m_faceBookinterstitialAd)
            {
                m_faceBookinterstitialAd.Show();
            }
            else
            {
                FaceBookInterstitialAdLoad(true);
            }
        }
        #endregion // FaceBook
    }
}
