// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): checks a receipt against the
// transactions that the stand-in store issued and the integrity digest of its order.
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    internal class StoreReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
    }

    public class CrossPlatformValidator
    {
        /// <summary>The stand-in checks receipts against the store's own record: the key data and bundle id are not used.</summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string bundleId) { }

        public IPurchaseReceipt[] Validate(string receipt)
        {
            string transactionId, json, signature, orderId, productId;
            DateTime purchaseDate;
            try
            {
                JObject outer = JObject.Parse(receipt);
                transactionId = (string)outer["TransactionID"];
                JObject payload = JObject.Parse((string)outer["Payload"]);
                json = (string)payload["json"];
                signature = (string)payload["signature"];
                JObject order = JObject.Parse(json);
                orderId = (string)order["orderId"];
                productId = (string)order["productId"];
                purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds((long)order["purchaseTime"]).UtcDateTime;
            }
            catch (Exception e)
            {
                throw new IAPSecurityException("The receipt does not parse: " + e.Message);
            }
            string issuedProductId;
            if (transactionId == null || !StoreStandIn.issuedTransactions.TryGetValue(transactionId, out issuedProductId))
                throw new IAPSecurityException("The store issued no transaction " + transactionId);
            if (orderId != transactionId || productId != issuedProductId)
                throw new IAPSecurityException("The order does not match transaction " + transactionId);
            if (signature != StoreStandIn.Digest(json))
                throw new IAPSecurityException("The signature does not match the order");
            // This gives a plain receipt with only the product id, date and transaction id. Unity
            // returns a GooglePlayReceipt that also carries the package name, purchase token and
            // purchase state.
            return new IPurchaseReceipt[] { new StoreReceipt { productID = productId, purchaseDate = purchaseDate, transactionID = transactionId } };
        }
    }
}
