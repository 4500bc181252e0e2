/*
 * Brings the game up from a blank start. Boot creates the option and sound managers ahead of
 * everything else. Awake then starts a coroutine that creates every manager and initializes the
 * game world. It waits in turn for costumes, UI and the world to load, then sets up ads, store
 * products, game services and push messages before opening the menu. Each wait polls, once per
 * frame, a flag set by a completion callback, so the steps never overlap. At the end the loading
 * canvas and this loader object are turned off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelbeLor;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

/// <summary>
/// 게임의 시작. 로고 전에 사운드를 준비하고(Boot), 인트로가 LoadingScene/LoadingSet 을 켜면
/// 매니저를 만들고 데이터, 게임 월드, UI, 서비스를 차례로 준비한 뒤 메뉴를 연다
/// </summary>
public class GameLoader : MonoBehaviour
{
    const string m_kAndroidPublicKey = "BigBearAndroidPublicKey";
    const string m_kAdMobBannerId = "ca-app-pub-0000000000000000/1000000001";
    const string m_kAdMobInterstitialId = "ca-app-pub-0000000000000000/1000000002";
    const string m_kUnityAdsAppId = "1000001";
    const string m_kVungleAndroidId = "com.PelbeLor.BigBear";
    const string m_kVungleIosId = "1000000001";
    const string m_kFaceBookBannerId = "1000000000000001_1000000000000002";
    const string m_kFaceBookInterstitialId = "1000000000000001_1000000000000003";
    const string m_kRateUsAppId = "com.PelbeLor.BigBear";
    const string m_kOneSignalId = "00000000-0000-0000-0000-000000000001";
    const string m_kGoogleProjectNumber = "100000000001";
    const string m_kProductPrefix = "BigBear_";
    const int m_kItemProductCount = 54;
    const int m_kCoinProductCount = 6;

    /// <summary>
    /// 로고보다 먼저: 인트로(Opening)가 배경음을 틀 수 있게 한다
    /// </summary>
    public static void Boot()
    {
        TMonoSingleton<OptionManager>.Create();
        TMonoSingleton<SoundManager>.Create();
    }

    void Awake()
    {
        StartCoroutine(load());
    }

    IEnumerator load()
    {
        createManagers();
        // Waiting one frame puts the world setup in the frame after all the managers exist.
        yield return null;

        GameWorld gameWorld = TMonoSingleton<GameManager>.Instance.gameWorld;
        gameWorld.Initialize();

        bool isDone = false;
        TMonoSingleton<CostumeManager>.Instance.Load(() => isDone = true);
        while (!isDone)
            yield return null;

        // The same flag is reused, so it must be reset before each wait, or the loop would exit at
        // once.
        isDone = false;
        TMonoSingleton<UIManager>.Instance.Load(() => isDone = true);
        while (!isDone)
            yield return null;
        // The loading screen is opened after the hiding, so it stays shown even if it sits under
        // one of the hidden panels.
        hideScreens();
        TMonoSingleton<UIManager>.Instance.UILoading.Open();

        gameWorld.Load();
        while (!gameWorld.IsLoaded)
            yield return null;
        // The world is switched off once loaded, before the menu opens.
        gameWorld.gameObject.SetActive(false);

        TMonoSingleton<UIManager>.Instance.SetGameMainCamera();
        initServices();

        TMonoSingleton<UIManager>.Instance.UILoading.Close();
        TMonoSingleton<UIManager>.Instance.uiMenu.Open();
        // This is opened after the menu so it shows on top of it while the reward has not been
        // taken.
        if (!TMonoSingleton<UserManager>.Instance.IsGetSorryReward())
            TMonoSingleton<UIManager>.Instance.UiSorryMessage.Open();

        GameObject loadingScene = GameObject.Find("LoadingScene");
        // Only the canvas child is hidden; the rest of the loading scene object stays active.
        loadingScene.transform.FindChild("Canvas").gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 서로 필요한 순서대로 매니저를 만든다
    /// </summary>
    void createManagers()
    {
        TMonoSingleton<SystemManager>.Create();
        TMonoSingleton<ResourceManager>.Create();
        TMonoSingleton<ProcessManager>.Create();
        TMonoSingleton<DataManager>.Create();
        TMonoSingleton<UserManager>.Create();
        TMonoSingleton<MissionManager>.Create();
        TMonoSingleton<CostumeManager>.Create();
        TMonoSingleton<UserBossManager>.Create();
        TMonoSingleton<TutorialManager>.Create();
        TMonoSingleton<GachaManager>.Create();
        TMonoSingleton<BuffManager>.Create();
        TMonoSingleton<BoostManager>.Create();
        TMonoSingleton<GameStatManager>.Create();
        TMonoSingleton<BingoManager>.Create();
        TMonoSingleton<DraberoNativeManager>.Create();
        TMonoSingleton<DRABEROAdManager>.Create();
        TMonoSingleton<DRABEROPurchaseManager>.Create();
        TMonoSingleton<DRABEROPushNotificationManager>.Create();
        TMonoSingleton<DRABEROFaceBookManager>.Create();
        TMonoSingleton<DRABEROGameServiceManager>.Create();
        TMonoSingleton<UIManager>.Create();
        TMonoSingleton<GameManager>.Create();
    }

    /// <summary>
    /// 화면과 효과는 열릴 때까지 꺼 둔다 (효과를 담은 UIEffect 는 켜 둔다)
    /// </summary>
    void hideScreens()
    {
        // GameObject.Find only returns active objects, so all three panels must be present and
        // active at this point.
        foreach (string panel in new string[] { "Main UI", "PopUp UI", "UIEffect" })
        {
            foreach (Transform screen in GameObject.Find(panel).transform)
            {
                // A direct child is turned off unless it carries a UIEffect component.
                if (screen.GetComponents<UIEffect>().Length == 0)
                    screen.gameObject.SetActive(false);
            }
        }
    }

    void initServices()
    {
        DRABEROAdManager adManager = TMonoSingleton<DRABEROAdManager>.Instance;
        adManager.InitValue();
        adManager.InitAdMob(m_kAdMobBannerId, m_kAdMobInterstitialId);
        adManager.InitChartBoost();
        adManager.InitUnityAds(m_kUnityAdsAppId);
        adManager.InitVungle(m_kVungleAndroidId, m_kVungleIosId);
        adManager.InitFaceBookAd(m_kFaceBookBannerId, m_kFaceBookInterstitialId);
        adManager.InitRateUs(m_kRateUsAppId);

        // 상품 순서: 아이템 1~54, 의상 0~8 (UI 가 이 순서로 찾는다)
        DRABEROPurchaseManager purchaseManager = TMonoSingleton<DRABEROPurchaseManager>.Instance;
        // The remove-ads product is non-consumable. The coin tiers are consumable and are
        // registered apart from the item list.
        purchaseManager.InitBasicProduct(m_kAndroidPublicKey, product("no_ads", false), null);
        // i runs from 1 to 6, giving coin_tier1 through coin_tier6.
        for (int i = 1; i <= m_kCoinProductCount; ++i)
            purchaseManager.AddProductDictData(product("coin_tier" + i, true));
        List<DRABEROPurchaseData> productList = new List<DRABEROPurchaseData>();
        for (int i = 1; i <= m_kItemProductCount; ++i)
            productList.Add(product("item_" + i.ToString("00"), false));
        for (int i = 0; i < CostumeManager.kModelMax; ++i)
            productList.Add(product("outfit_" + i, false));
        purchaseManager.InitProductId(productList);

        List<DRABEROPlatformIdData> achievementList = new List<DRABEROPlatformIdData>();
        // One platform id is made per AchievementType member, in enum order.
        foreach (AchievementType type in System.Enum.GetValues(typeof(AchievementType)))
            achievementList.Add(platformId(type.ToString()));
        List<DRABEROPlatformIdData> leaderBoardList = new List<DRABEROPlatformIdData>() { platformId(GameManager.kLeaderBoardId) };
        TMonoSingleton<DRABEROGameServiceManager>.Instance.GameServiceInitialize(achievementList, leaderBoardList);
        // Sign-in is attempted only for users who have not cancelled it before.
        if (!TMonoSingleton<DRABEROGameServiceManager>.Instance.IsLoginCancelUser)
            TMonoSingleton<DRABEROGameServiceManager>.Instance.AuthenticateGameService();

        DRABEROPushNotificationManager pushManager = TMonoSingleton<DRABEROPushNotificationManager>.Instance;
        pushManager.OneSignalInitialize(m_kOneSignalId, m_kGoogleProjectNumber);
        // The notification texts are read from the string table now, in the language set at
        // startup.
        pushManager.SetFreeCoinQuitLocalPush(
            TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.push.freecoin.title"),
            TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.push.freecoin.message"));
    }

    DRABEROPurchaseData product(string name, bool isConsumable)
    {
        string id = m_kProductPrefix + name;
        // Only the Unity id keeps its capitals; the store ids are lowercased copies of the same
        // prefixed name.
        return new DRABEROPurchaseData() { UnityId = id, GoogleId = id.ToLower(), IOSId = id.ToLower(), IsConsumable = isConsumable };
    }

    DRABEROPlatformIdData platformId(string name)
    {
        // The same name gets an underscore-joined prefix for Google and a dot-joined prefix for
        // iOS.
        return new DRABEROPlatformIdData() { UnityId = name, GoogleId = "bigbear_" + name, IOSId = "bigbear." + name };
    }
}
