using PlayFab.ClientModels;
using System;



namespace PlayFab.ClientModels
{
    // Validate AMAZON receipt
    public class ValidateAmazonReceiptRequest
    {
        /// <summary>
        /// Amazon purchase check; the price is an int here, unlike the nullable uint in the Google
        /// Play request.
        /// </summary>
        public string ReceiptId { get; set; }
        public string UserId { get; set; }
        public string CatalogVersion { get; set; }
        public string CurrencyCode { get; set; }
        public int PurchasePrice { get; set; }
    }

    public class ValidateAmazonReceiptResult
    {
        /// <summary>
        /// Request and CustomData are typed as object, so a reader must cast them to a concrete
        /// type.
        /// </summary>
        public object Request { get; set; }
        public object CustomData { get; set; }
    }

    // Validate GOOGLEPLAY receipt
    public class ValidateGooglePlayPurchaseRequest
    {
        //
        // Summary:
        //     Base64-encoded JSON that was returned by the Google Play IAB API.
        public string ReceiptJson { get; set; }
        //
        // Summary:
        //     The Signature value that was returned by the Google Play IAB API.
        public string Signature { get; set; }
        public string CurrencyCode { get; set; }
        /// <summary>
        /// Nullable and unsigned, so unlike the Amazon and iOS requests this price can be left
        /// unset but cannot be negative.
        /// </summary>
        public uint? PurchasePrice { get; set; }
    }
    public class ValidateGooglePlayPurchaseResult
    {
        /// <summary>
        /// Same object-typed shape as the Amazon result; cast before reading either member.
        /// </summary>
        public object Request { get; set; }
        public object CustomData { get; set; }
    }

    // Validate IOS receipt
    public class ValidateIOSReceiptRequest
    {
        public string ReceiptData { get; set; }
        public string CurrencyCode { get; set; }
        public int PurchasePrice { get; set; }
    }

    public class ValidateIOSReceiptResult
    {
        public object Request { get; set; }
        public object CustomData { get; set; }
    }

    /// <summary>
    /// Regeneration state for one virtual currency; SecondsToRecharge and RechargeTime describe the
    /// same next increment.
    /// </summary>
    public class VirtualCurrencyRechargeTime
    {

        public VirtualCurrencyRechargeTime() { }

        //
        // Summary:
        //     Time remaining (in seconds) before the next recharge increment.
        public int SecondsToRecharge { get; set; }
        //
        // Summary:
        //     Server timestamp in UTC indicating the next time the virtual currency will be
        //     incremented.
        public DateTime RechargeTime { get; set; }
        //
        // Summary:
        //     Maximum value to which the regenerating currency will automatically increment.
        //     Note that it can exceed this value through use of the AddUserVirtualCurrency
        //     API call. However, it will not regenerate automatically until it has fallen
        //     below this value.
        public int RechargeMax { get; set; }
    }
}
