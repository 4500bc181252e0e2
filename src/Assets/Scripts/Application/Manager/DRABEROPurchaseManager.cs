/*
 * Registers store products under a game-side id, maps each to its Google Play and iOS product ids,
 * and buys, prices and restores them through the Prime31 IAP plugin. Initialize creates every
 * collection and runs from the singleton's Awake, so it must run before any other call.
 * InitBasicProduct registers the optional no-ads and donation products and initialises the plugin.
 * InitProductId then registers the item products in list order and requests prices. Purchase runs
 * the delegate built at registration, which buys through the consumable or non-consumable path and
 * then calls any callback added for that id. Restoring turns an item's 1-based list position into
 * an item number or an outfit type.
 */
using System;
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using PelbeLor.Library.Unity;
/// <summary>
/// Store 상품 관리 / 인테기와 구글 구매 모듈을 이용하였다
/// 마켓 상품 정보를 별도로 관리하지 않고 CSV에서 참조하여 Index를 이용하여 Item을 구매하는 시스템 구축
/// CSV파일에서 상품 등록한 후 상품의 Index에 인앱 상품을 만들어 주어야한다
/// </summary>
namespace PelbeLor.Library
{
    public class DRABEROPurchaseManager : TMonoSingleton<DRABEROPurchaseManager>
    {
        /// <summary>
        /// Boundary between item and outfit products: restore treats 1-based positions below it as
        /// item numbers and the rest as outfits. GetProductPrice treats it as its own fallback
        /// index and as the offset into OutfitDataPack.
        /// </summary>
        const int m_kBearItemIndexValue = 55;
        /// <summary>
        /// 구매버튼을 구매모듈에 맞춰 함수를 실행한다
        /// </summary>
        private Dictionary<string, Dictionary<RuntimePlatform, string>> m_productDict;
        /// <summary>
        /// 구매완료 했다는 신호를 통해 상품 Id를 역검색하기위한 딕셔너리
        /// </summary>
        private Dictionary<string, string> m_reverseProductDict;
        /// <summary>
        /// 상품 구매시 실행 될 함수
        /// </summary>
        private Dictionary<string, Action> m_productDel;

        /// <summary>
        /// 광고제거 상품Id
        /// </summary>
        DRABEROPurchaseData m_noAdsProductId;

        /// <summary>
        /// 후원 상품Id
        /// </summary>
        DRABEROPurchaseData m_donationProductId;

        /// <summary>
        /// 구매 후 실행할 함수(성공시, 실패시)
        /// </summary>
        Dictionary<string,System.Action<bool,string>> m_purchaseCallbackDict;

        /// <summary>
        /// 게임 타겟에 전송될 Products
        /// </summary>
        List<string> m_itemProductList;

        /// <summary>
        /// Itme Product리스트
        /// </summary>
        public List<string> ItemProductList{
            get{
                return m_itemProductList;
            } 
        }
        /// <summary>
        /// 상품 가격정보
        /// </summary>
        Dictionary<string, string> m_productPriceDict;
        /// <summary>
        /// Calling this again drops every registered product, callback and fetched price.
        /// </summary>
        public override void Initialize()
        {
            m_productDel = new Dictionary<string, Action>();
            m_productDict = new Dictionary<string, Dictionary<RuntimePlatform, string>>();
            m_reverseProductDict = new Dictionary<string, string>();
            m_purchaseCallbackDict = new Dictionary<string, System.Action<bool, string>>();
            m_productPriceDict = new Dictionary<string, string>();
            m_itemProductList = new List<string>();
        }

        private void restoreSuccess()
        {
            UnityEngine.Debug.Log("Restore purchases successed");

            UIManager.Instance.UiPopUpMessage.Open(
            DataManager.Instance.stringBagStorage.GetString("ui.message.restore.success"), 
            DataManager.Instance.stringBagStorage.GetFont("ui.message.restore.success"), 
            MessagePopUpType.Invaild);
        }

        private void restoreFailed(string args)
        {
            UnityEngine.Debug.Log("Restore purchases Failed");

            UIManager.Instance.UiPopUpMessage.Open(DataManager.Instance.stringBagStorage.GetString("ui.message.restore.fail"), 
                DataManager.Instance.stringBagStorage.GetFont("ui.message.restore.fail"), 
                MessagePopUpType.Invaild);
        }

        /// <summary>
        /// product price get
        /// </summary>
        public string GetProductPrice(string productId,int index =50)
        {
            // The store price is used only after the price request has filled m_productPriceDict
            // and the id has a store id for the running platform. Only Android and IPhonePlayer
            // entries exist, so in the editor this always falls through to the fixed prices chosen
            // by index.
            if (m_productPriceDict.Count != 0 && m_productDict.ContainsKey(productId)
            && m_productDict[productId].ContainsKey(Application.platform) 
            && m_productPriceDict.ContainsKey(m_productDict[productId][Application.platform]) )
            {

                return m_productPriceDict[m_productDict[productId][Application.platform]];
            }else
            {
                //시뮬에서 실행시킬 가격 정보
                if (index < 50)
                {
                        // Indexes below 50 read cashPrice from the costume table at the same
                        // index.
                        return "$" + DataManager.Instance.costumeDataStorage.CostumeDataPack[index].cashPrice.ToString();
                }
                else if(index == 50)
                {
                    return "$0.99";
                }
                else if (index == 51)
                {
                    return "$1.99";
                }
                else if (index == 52)
                {
                    return "$3.99";
                }
                else if (index == 53)
                {
                    return "$19.99";
                }
                else if (index == 54)
                {
                    return "$49.99";
                }else if(index == m_kBearItemIndexValue){
                    return "$99.99";
                }
                else if (index < 64)
                {
                    // Indexes 56 to 63 read the outfit table offset by 55; for example, 57 reads
                    // OutfitDataPack[2].
                    return "$" + DataManager.Instance.OutfitDataStorage.OutfitDataPack[index-m_kBearItemIndexValue].cashPrice.ToString();
                }
            }

            // Reached only for an index of 64 or more.
            return "$0.99";
        }
        /// <summary>
        /// 기본 상품(광고제거, 후원)을 등록하고 구매 모듈을 초기화
        /// </summary>
        public void InitBasicProduct(string androidPublicKey      ,DRABEROPurchaseData noAdsProductId = null, DRABEROPurchaseData donationProductId = null)
        {
            // Optional products are kept even when null; they are registered below only if they
            // have a non-empty UnityId.
            m_noAdsProductId = noAdsProductId;
            m_donationProductId = donationProductId;

            if (m_noAdsProductId != null && m_noAdsProductId.UnityId != null && string.Empty != m_noAdsProductId.UnityId){
                AddProductDictData(m_noAdsProductId);
            }

            if (m_donationProductId != null && m_donationProductId.UnityId != null && string.Empty != m_donationProductId.UnityId)
            {
                AddProductDictData(m_donationProductId);
            }

            // The plugin is initialised whether or not any optional product was registered.
            Prime31.IAP.init(androidPublicKey);
        }

        /// <summary>
        /// Iten list를 string => PurchaseData로 변환하여 딕셔너리를 만들고
        /// 요청한 Product를 Store에 요청함
        /// </summary>
        public void InitProductId(List<DRABEROPurchaseData> productList)
        {
            // Order matters: an item's position in m_itemProductList plus one is the item number
            // used by RestoreCompletedTransactions. A duplicate UnityId is appended to the list
            // before AddProductDictData throws on it.
            foreach (DRABEROPurchaseData itemInfo in productList)
            {
                m_itemProductList.Add(itemInfo.UnityId);
                AddProductDictData(itemInfo);
            }
            // The request covers every product registered so far, including no-ads and donation if
            // InitBasicProduct ran first.
            requestProductData();
        }

        /// <summary>
        /// 유니티 Id= > 구매 모듈 Id 변환
        /// </summary>
        public void AddProductDictData(DRABEROPurchaseData data)
        {
            // Both store ids are stored, so lookups by Application.platform find an entry only on
            // Android and iPhone.
            Dictionary<RuntimePlatform, string> platDic = new Dictionary<RuntimePlatform, string>();
            platDic.Add(RuntimePlatform.Android, data.GoogleId);
            platDic.Add(RuntimePlatform.IPhonePlayer, data.IOSId);

            // Dictionary.Add throws ArgumentException on a duplicate UnityId, and the reverse map
            // below does the same on a duplicate store id.
            m_productDict.Add(data.UnityId, platDic);

            // The reverse map is keyed by the running platform's store id, and every platform
            // other than iPhone uses GoogleId.
            string key = ((Application.platform == RuntimePlatform.IPhonePlayer) ? data.IOSId : data.GoogleId);

            m_reverseProductDict.Add(key, data.UnityId);

            Action purchaseAction;

            // The delegate captures data, so a later Purchase call passes this product's UnityId
            // to the chosen purchase path.
            if (data.IsConsumable)
            {
                purchaseAction = delegate { purchaseConsumableProduct(data.UnityId); };
            }
            else{
                purchaseAction = delegate { purchaseNonconsumableProduct(data.UnityId); };
            }
            m_productDel.Add(data.UnityId, purchaseAction);
        }

        /// <summary>
        /// product request
        /// </summary>
        void requestProductData()
        {
            // Both arrays are filled in the same loop, so index i holds the Android and iOS ids of
            // the same product.
            string[] products = new string[m_productDict.Count];
            string[] appleProducts = new string[m_productDict.Count];

            int i = 0;
            foreach(KeyValuePair<string, Dictionary<RuntimePlatform,string>> kvp in m_productDict)
            {
                products[i] = kvp.Value[RuntimePlatform.Android];
                appleProducts[i] = kvp.Value[RuntimePlatform.IPhonePlayer];
                ++i;
            }
            
            // The callback stores each returned price under the store product id, which is the key
            // GetProductPrice reads. A null list leaves the dictionary empty, so prices keep
            // falling back to the fixed values.
            IAP.requestProductData(appleProducts, products, delegate (List<IAPProduct> productList) {
                if (productList != null)
                {
                    foreach(IAPProduct product in productList)
                    {
                        m_productPriceDict.Add(product.productId,product.price);
                    }
                    Debug.Log("Product list received");
                }
            });
        }

        /// <summary>
		/// 복원 요청시에 가져오는 product index값
		/// restore에 대한 처리를 하여야함
		/// 광고제거, 아이템 해금
		/// </summary>
		public void RestoreCompletedTransactions()
        {
            // On iOS the plugin calls the delegate once for each restored store id; ids that were
            // never registered are ignored.
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IAP.restoreCompletedTransactions(delegate (string productId) {
                    if (!m_reverseProductDict.ContainsKey(productId))
                    {
                        return;
                    }
                    
                    string key = m_reverseProductDict[productId];

                    // The restored product is marked with a PlayerPrefs key named by its UnityId.
                    if (!PlayerPrefs.HasKey(key))
                    {
                        PlayerPrefs.SetInt(key , 0);
                    }

                    if (m_noAdsProductId != null && key == m_noAdsProductId.UnityId)
                    {
                        DRABEROAdManager.Instance.CheckNoAds();
                    }
                    else
                    {
                        // The value is the product's 1-based position in the item list; for
                        // example, the third item gives 3. A key missing from that list, such as
                        // the donation product, gives 0.
                        int value = ItemProductList.IndexOf(key)+1;

                        if(value < m_kBearItemIndexValue)
                        {
                            UserManager.Instance.AddGetItem(value);
                            BingoManager.Instance.BingoCheck(value);
                        }else
                        {
                            // For example, a value of 55 casts to (OutfitType)1 and 56 to
                            // (OutfitType)2.
                            CostumeManager.Instance.SetOutfitList((OutfitType)(value+1-m_kBearItemIndexValue));
                        }
                    }
                });
            }
            else
            {
                //구글
                bool isSuccess = false;
                // The counter is incremented before the check, so it holds the 1-based position of
                // the current key.
                int tailIndex = 0;

                // Google restore scans the item products against the plugin's purchased list
                // instead of waiting for callbacks; the no-ads product is not in this list.
                foreach(string key in m_itemProductList)
                {
                    ++tailIndex;
                    if (IsPurchased(key))
                    {
                        if (tailIndex < m_kBearItemIndexValue)
                        {
                            UserManager.Instance.AddGetItem(tailIndex);
                            BingoManager.Instance.BingoCheck(tailIndex);
                        }else
                        {
                            // For example, position 55 casts to (OutfitType)0 and 56 to
                            // (OutfitType)1.
                            CostumeManager.Instance.SetOutfitList((OutfitType)(tailIndex -m_kBearItemIndexValue));
                        }
                        isSuccess = true;
                    }
                }

                // The success popup shows if at least one item was found; the iOS path above shows
                // neither popup.
                if (isSuccess)
                {
                    restoreSuccess();
                }else
                {
                    restoreFailed("Notting");
                }
            }
        }
        /// <summary>
		/// 상품 구매 여부
		/// </summary>
		public bool IsPurchased(string productId)
        {
            // Android checks the plugin's purchased-item list for the product's Google id. iOS
            // checks for a PlayerPrefs key named by the iOS id. Every other platform returns
            // false. On Android and iOS an unregistered productId throws KeyNotFoundException from
            // m_productDict.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                {    //구입할 수 잇는 것들을 리스트로 넣기 google(retore)
                    return null == IAP.androidPurchasedItems.Find(x => x.productId == m_productDict[productId][RuntimePlatform.Android])? false : true;
                }

                case RuntimePlatform.IPhonePlayer:
                {
                    return PlayerPrefs.HasKey(m_productDict[productId][RuntimePlatform.IPhonePlayer]);
                }

                default:
                    return false;
            }
        }

        /// <summary>
        /// An id that was never registered throws KeyNotFoundException.
        /// </summary>
        public void Purchase(string producId)
        {
            m_productDel[producId]();
        }
        /// <summary>
        /// 상품 구매
        /// 구매 성공하면 성공함수 콜백   
        /// </summary>
        void purchaseConsumableProduct(string productId)
        {
            // The store id is chosen by the running platform; only Android and iPhone have
            // entries.
            IAP.purchaseConsumableProduct(m_productDict[productId][Application.platform], delegate (bool didSucceed, string error) {
                Debug.Log("purchasing result: " + didSucceed);
                if (!didSucceed)
                {
                    Debug.Log("purchase error: " + error);
                }

                // The registered callback runs on both success and failure and receives the
                // plugin's error string.
                if (m_purchaseCallbackDict.ContainsKey(productId))
                {
                    m_purchaseCallbackDict[productId](didSucceed,error);
                }
            });
        }
        /// <summary>
        /// 상품 구매
        /// 구매 성공하면 성공함수 콜백
        /// </summary>
        void purchaseNonconsumableProduct(string productId)
        {
            IAP.purchaseNonconsumableProduct(m_productDict[productId][Application.platform], delegate (bool didSucceed, string error)
            {
                Debug.Log("purchasing result: " + didSucceed);

                if (!didSucceed)
                {
                    Debug.Log("purchase error: " + error);
                }
                else
                {
                    //iOS
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        // After an iOS success, a PlayerPrefs key named by the UnityId is written.
                        PlayerPrefs.SetInt(productId, 0);
                    }
                }

                if (m_purchaseCallbackDict.ContainsKey(productId))
                {
                    m_purchaseCallbackDict[productId](didSucceed,error);
                }
            });
        }

        /// <summary>
        /// 상품 구매후 성공했을시 실행할 CallBack 함수 등록
        /// </summary>
        public void AddPurchaseProductCallBackFunc(string productId, System.Action<bool,string> callBackFunc)
        {
            // Only the first callback for an id is kept; later registrations are silently ignored.
            if (!m_purchaseCallbackDict.ContainsKey(productId))
            {
                m_purchaseCallbackDict.Add(productId, callBackFunc);
            }
        }

        public void ActiveNoAds()
        {
            // Writes the PlayerPrefs key named by the no-ads iOS id, which IsPurchased checks on
            // iOS. This requires that the no-ads product was registered.
            if (!PlayerPrefs.HasKey(m_productDict[m_noAdsProductId.UnityId][RuntimePlatform.IPhonePlayer]))
            {
                PlayerPrefs.SetInt(m_productDict[m_noAdsProductId.UnityId][RuntimePlatform.IPhonePlayer] , 0);
            }

            DRABEROAdManager.Instance.ActivateNoAds();

        }

        public bool CheckNoAds()
        {
            // Returns false when no no-ads product with a UnityId was registered.
            if (m_noAdsProductId != null && m_noAdsProductId.UnityId != null && string.Empty != m_noAdsProductId.UnityId)
            {
                return IsPurchased(m_noAdsProductId.UnityId);
            }
            return false;
        }
    }

}
