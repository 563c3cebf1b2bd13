// Stand-in for Unity IAP (UnityEngine.Purchasing): the product catalog, the configuration and a billing store that
// answers unpaid; only a test's own StoreStandIn.ApproveNextPurchase() makes it approve the next purchase.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, DuplicateTransaction }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }

    public enum AppStore { NotSpecified, GooglePlay, SamsungApps, CloudMoolah }

    public enum RestoreTransactionIDState { RestoreSucceed, RestoreFailed, NotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IMicrosoftExtensions { void RestoreTransactions(); }

    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }

    public interface ISamsungAppsExtensions { void RestoreTransactions(Action<bool> callback); }

    public interface IMoolahExtension { void RestoreTransactionID(Action<RestoreTransactionIDState> result); }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }

        public string id { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }

        public Product[] all { get; }

        public Product WithID(string id)
        {
            return Array.Find(all, product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
    }

    [Serializable]
    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
    }

    [Serializable]
    public class ProductCatalog
    {
        [SerializeField] private List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allProducts { get { return products; } }

        public static ProductCatalog FromTextAsset(TextAsset asset)
        {
            return JsonUtility.FromJson<ProductCatalog>(asset.text);
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        /// <summary>The stand-in store issues Google Play receipts.</summary>
        public AppStore appStore { get { return AppStore.GooglePlay; } }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            foreach (ProductCatalogItem item in catalog.allProducts)
                builder.products.Add(new ProductDefinition(item.id, item.type));
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// The listener is called before Initialize returns, while Unity IAP reports initialization
        /// later, once the store has answered.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            StandInStore store = new StandInStore(listener, builder.products.ConvertAll(definition => new Product(definition)).ToArray());
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The billing side of the stand-in: unpaid unless a test approves, and the transactions it issued.</summary>
    public static class StoreStandIn
    {
        private static bool approved;
        internal static readonly Dictionary<string, string> issuedTransactions = new Dictionary<string, string>();

        /// <summary>Approves exactly one following purchase; after it the store answers unpaid again.</summary>
        public static void ApproveNextPurchase() { approved = true; }

        internal static bool TakeApproval()
        {
            bool wasApproved = approved;
            approved = false;
            return wasApproved;
        }

        /// <summary>The integrity digest of an order (no key): base64 SHA-256 of its JSON text.</summary>
        internal static string Digest(string orderJson)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(orderJson)));
        }
    }

    internal class StandInStore : IStoreController, IExtensionProvider,
        IMicrosoftExtensions, IAppleExtensions, ISamsungAppsExtensions, IMoolahExtension
    {
        private readonly IStoreListener listener;

        public StandInStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!StoreStandIn.TakeApproval())
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string id = product.definition.id;
            string transactionId = Guid.NewGuid().ToString("N");
            string orderJson = JsonConvert.SerializeObject(new
            {
                orderId = transactionId,
                packageName = id.Substring(0, Math.Max(id.LastIndexOf('.'), 0)),
                productId = id,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                purchaseState = 0,
                purchaseToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
            });
            string payload = JsonConvert.SerializeObject(new { json = orderJson, signature = StoreStandIn.Digest(orderJson) });
            StoreStandIn.issuedTransactions[transactionId] = id;
            product.receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = transactionId, Payload = payload });
            // The result of ProcessPurchase is discarded, so answering Pending changes nothing
            // here. Unity IAP keeps such a purchase open and delivers it again until
            // ConfirmPendingPurchase is called.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() { return (T)(object)this; }

        public void RestoreTransactions() { Debug.Log("Restoring transactions"); }

        /// <summary>
        /// The callback reports success at once and nothing is restored; Unity IAP asks the store
        /// first.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback(true); }

        public void RestoreTransactionID(Action<RestoreTransactionIDState> result) { result(RestoreTransactionIDState.RestoreSucceed); }
    }
}
