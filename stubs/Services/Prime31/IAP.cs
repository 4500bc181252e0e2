// Stand-in for Prime31's IAP billing: the store lists the products it is asked for, but nothing is paid:
// every purchase answers false and a restore finds nothing, unless a test has called
// IAP.SetPurchaseSucceedsForTest(true). Then purchases succeed, and non-consumables are kept as bought
// (androidPurchasedItems, restoreCompletedTransactions) for the rest of the run. No network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId { get; set; }
        public string price { get; set; }
    }

    public static class IAP
    {
        /// <summary>The price the store lists every product at.</summary>
        const string ListedPrice = "$0.99";

        static bool s_purchaseSucceeds;
        static readonly List<IAPProduct> s_purchasedItems = new List<IAPProduct>();

        /// <summary>Only for a test: makes every later purchase succeed (true) or fail (false, the default;
        /// it also forgets what was bought).</summary>
        public static void SetPurchaseSucceedsForTest(bool succeeds)
        {
            s_purchaseSucceeds = succeeds;
            if (!succeeds)
                s_purchasedItems.Clear();
        }

        public static void init(string androidPublicKey)
        {
            Debug.Log("IAP ready (no payments are taken)");
        }

        /// <summary>The non-consumable products bought in this run; empty unless a test let purchases succeed.</summary>
        public static List<IAPProduct> androidPurchasedItems
        {
            get { return s_purchasedItems; }
        }

        /// <summary>Answers the products asked for on this platform, each once, with a price.</summary>
        public static void requestProductData(string[] iosProductIds, string[] androidProductIds, Action<List<IAPProduct>> completionHandler)
        {
            string[] ids = Application.platform == RuntimePlatform.IPhonePlayer ? iosProductIds : androidProductIds;
            List<IAPProduct> products = new List<IAPProduct>();
            HashSet<string> seen = new HashSet<string>();
            if (ids != null)
            {
                foreach (string id in ids)
                {
                    if (string.IsNullOrEmpty(id) || !seen.Add(id))
                        continue;
                    IAPProduct product = new IAPProduct();
                    product.productId = id;
                    product.price = ListedPrice;
                    products.Add(product);
                }
            }

            if (completionHandler != null)
                completionHandler(products);
        }

        /// <summary>Calls the handler once for each non-consumable product bought in this run.</summary>
        public static void restoreCompletedTransactions(Action<string> completionHandler)
        {
            List<IAPProduct> bought = new List<IAPProduct>(s_purchasedItems);
            if (completionHandler == null)
                return;
            foreach (IAPProduct product in bought)
                completionHandler(product.productId);
        }

        public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            Purchase(productId, false, completionHandler);
        }

        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            Purchase(productId, true, completionHandler);
        }

        static void Purchase(string productId, bool keep, Action<bool, string> completionHandler)
        {
            bool succeeded = s_purchaseSucceeds && !string.IsNullOrEmpty(productId);
            string error = null;
            if (!succeeded)
            {
                error = string.IsNullOrEmpty(productId) ? "no product id" : "billing is not available: nothing can be paid";
            }
            else if (keep && s_purchasedItems.Find(x => x.productId == productId) == null)
            {
                IAPProduct product = new IAPProduct();
                product.productId = productId;
                product.price = ListedPrice;
                s_purchasedItems.Add(product);
            }

            if (completionHandler != null)
                completionHandler(succeeded, error);
        }
    }
}
