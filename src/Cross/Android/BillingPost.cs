/*
 * Collects the camelCase field names for a purchase record: who bought, from which device and
 * country, what was bought and at what price, the order and its time, and the app version, plus
 * ten spare slots. Each is a const string, so its text is built into every caller when compiled.
 */
namespace Cross.Android
{
    // 課金情報送信用のキー
    public static class BillingPost
    {
        public const string UserId          = "userId";
        public const string DeviceId        = "deviceId";
        public const string CountryCode     = "countryCode";
        public const string Price           = "price";
        public const string OrderId         = "orderId";
        public const string PackageName     = "packageName";
        public const string ProductId       = "productId";
        public const string PurchaseTime    = "purchaseTime";
        public const string PurchaseToken   = "purchaseToken";
        public const string AppVer          = "appVer";
        /// <summary>
        /// Int01 through Int05 and String01 through String05 carry no meaning here beyond their
        /// numbered names.
        /// </summary>
        public const string Int01           = "int01";
        public const string Int02           = "int02";
        public const string Int03           = "int03";
        public const string Int04           = "int04";
        public const string Int05           = "int05";
        public const string String01        = "string01";
        public const string String02        = "string02";
        public const string String03        = "string03";
        public const string String04        = "string04";
        public const string String05        = "string05";
    }
}
