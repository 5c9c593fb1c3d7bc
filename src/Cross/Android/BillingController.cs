/*
 * The store purchase flow for Android. A tap runs OnClickExecute, which passes this object's name
 * and the product to the Java plug-in. A successful order is posted to the server together with
 * the user and device facts, and the post's outcome then runs Success or Failure, followed by
 * Finally. Initialize must run before any purchase, or the posted user id is 0.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

namespace Cross.Android
{
    /// <summary>
    /// Buys billingProductId from the store; an order is posted to the server, then Success or
    /// Failure runs, and Finally after either.
    /// </summary>
    public abstract class BillingController : MonoBehaviour
    {
        private const string PluginClass = "cross.android.BillingPlugin";

        [System.Serializable] public class Order
        {
            public string orderId;
            public string packageName;
            public string productId;
            public string purchaseTime;
            public string purchaseToken;
            public string price;
        }

        /// <summary>
        /// Static, so one value is shared by every controller; it stays 0 until Initialize sets it.
        /// </summary>
        private static int userId;

        public BillingProductId billingProductId;

        private JsonOperation purchaseOperation;

        public static void Initialize(int userId)
        {
            BillingController.userId = userId;
        }

        protected virtual void OnClickExecute()
        {
            // The product is sent by its enum member name through ToString, so the store's product
            // ids must match those names.
            new AndroidJavaClass(PluginClass).CallStatic("purchase", gameObject.name, billingProductId.ToString());
        }

        // NGUI's tap on the buy button.
        private void OnClick()
        {
            OnClickExecute();
        }

        // The store's answer with the order.
        private void OnPurchaseSucceeded(string orderJson)
        {
            // JsonUtility fills the Order fields whose names match keys in the store's JSON; a key
            // that is absent leaves its field null, and the null is posted as is.
            Order order = JsonUtility.FromJson<Order>(orderJson);
            // The operation is kept in a field so that PurchasePostSuccess and PurchasePostFailure
            // can hand it to the subclass.
            purchaseOperation = JsonManager.Create(URL.InsertUserPurchase, PurchasePostSuccess, PurchasePostFailure,
                BillingPost.UserId, userId.ToString(),
                BillingPost.DeviceId, Utility.DeviceId,
                BillingPost.CountryCode, Utility.CountryCode,
                BillingPost.Price, order.price,
                BillingPost.OrderId, order.orderId,
                BillingPost.PackageName, order.packageName,
                BillingPost.ProductId, order.productId,
                BillingPost.PurchaseTime, order.purchaseTime,
                BillingPost.PurchaseToken, order.purchaseToken,
                BillingPost.AppVer, Post.AppVer);
            purchaseOperation.Start();
        }

        // The store's answer when nothing was bought.
        private void OnPurchaseFailed(string message)
        {
            Debug.Log("BillingController.OnPurchaseFailed : " + message);
            // No server request was made, so the subclass receives null here; Finally still runs
            // after Failure, as it does on every path.
            Failure(null);
            Finally(null);
        }

        private void PurchasePostSuccess()
        {
            Success(purchaseOperation);
            Finally(purchaseOperation);
        }

        private void PurchasePostFailure()
        {
            Failure(purchaseOperation);
            Finally(purchaseOperation);
        }

        public abstract void Success(JsonOperation jo);

        public abstract void Failure(JsonOperation jo);

        /// <summary>
        /// Runs after Success or after Failure on every path: the store failure, the post success
        /// and the post failure.
        /// </summary>
        public abstract void Finally(JsonOperation jo);
    }
}
