// Stand-in for the Reign plugin's in-app purchase API: the billing service's plain stand-in (not the vendor's code).
// Init reports the store created, nothing was interrupted, and Buy always answers "not paid".
// InAppPurchaseManager.TestPurchaseSucceeds is only for tests: a test may set it to make its own purchase succeed.
using System;
using UnityEngine;

namespace Reign
{
    public enum InAppPurchaseTypes { Consumable }

    public enum InAppPurchaseAPIs { MicrosoftStore, BlackBerryWorld, iOSAppleStore, AndroidGooglePlay }

    public delegate void InAppPurchaseCreatedCallbackMethod(bool succeeded);
    public delegate void InAppPurchaseBuyCallbackMethod(string inAppID, string receipt, bool succeeded);
    public delegate void InAppPurchaseAwardCallbackMethod(string inAppID, bool succeeded);

    public class InAppPurchaseID
    {
        public string ID;

        public InAppPurchaseID(string id, decimal price, string currencySymbol, InAppPurchaseTypes type)
        {
            ID = id;
        }
    }

    public class InAppPurchaseDesc
    {
        public bool Testing, ClearNativeCache;
        public InAppPurchaseID[] Editor_InAppIDs, WP8_MicrosoftStore_InAppIDs, BB10_BlackBerryWorld_InAppIDs,
            iOS_AppleStore_InAppIDs, Android_GooglePlay_InAppIDs, Android_Amazon_InAppIDs;
        public InAppPurchaseAPIs WP8_InAppPurchaseAPI, BB10_InAppPurchaseAPI, iOS_InAppPurchaseAPI, Android_InAppPurchaseAPI;
        public string iOS_AppleStore_SharedSecretKey, Android_GooglePlay_Base64Key;
    }

    public class InAppAPI
    {
        readonly InAppPurchaseDesc desc;

        public InAppAPI(InAppPurchaseDesc desc)
        {
            this.desc = desc;
        }

        public void AwardInterruptedPurchases(InAppPurchaseAwardCallbackMethod callback)
        {
        }

        public int GetAppIndexForAppID(string inAppID)
        {
            return desc.Editor_InAppIDs == null ? -1 : Array.FindIndex(desc.Editor_InAppIDs, id => id != null && id.ID == inAppID);
        }

        public void Buy(string inAppID, InAppPurchaseBuyCallbackMethod callback)
        {
            // Nothing reaches a store: a purchase counts as paid only when TestPurchaseSucceeds is
            // set and the ID is listed in Editor_InAppIDs, so an unlisted ID gets a null receipt
            // and false.
            bool paid = InAppPurchaseManager.TestPurchaseSucceeds && GetAppIndexForAppID(inAppID) != -1;
            Debug.Log("Billing: " + inAppID + (paid ? " paid (test)" : " not paid"));
            if (callback != null)
            {
                callback(inAppID, paid ? "test-receipt" : null, paid);
            }
        }
    }

    public static class InAppPurchaseManager
    {
        public static bool TestPurchaseSucceeds;

        public static InAppAPI MainInAppAPI { get; private set; }

        public static InAppAPI Init(InAppPurchaseDesc desc, InAppPurchaseCreatedCallbackMethod createdCallback)
        {
            MainInAppAPI = new InAppAPI(desc);
            if (createdCallback != null)
            {
                createdCallback(true);
            }
            return MainInAppAPI;
        }
    }
}
