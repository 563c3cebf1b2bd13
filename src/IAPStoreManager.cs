/*
 * Wraps Unity IAP setup and purchasing behind one eagerly created object that acts as the store
 * listener. InitWithTextAsset must run first. It loads a product catalog, sets the fake store UI
 * mode, fills a configuration builder from the catalog and starts UnityPurchasing. Unity IAP then
 * calls OnInitialized, which stores the controller and extension provider that InitiatePurchase,
 * StoreController, ExtensionProvider and Restore rely on. Purchase results are forwarded to the
 * onPurchaseComplete and onPurchaseFailed delegates that callers subscribe to. Restore picks a
 * platform-specific extension to restore transactions and only logs the outcome.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class IAPStoreManager : IStoreListener
{    
    /// <summary>
    /// Delegate type for onPurchaseComplete, which ProcessPurchase invokes with the purchased
    /// product.
    /// </summary>
    public delegate void OnPurchaseCompletedEvent(Product product);
    public OnPurchaseCompletedEvent onPurchaseComplete;

    /// <summary>
    /// Delegate type for onPurchaseFailed, which is invoked from InitiatePurchase when the store is
    /// not ready and from OnPurchaseFailed.
    /// </summary>
    public delegate void OnPurchaseFailedEvent(Product product, PurchaseFailureReason purchaseFailureReason);
    public OnPurchaseFailedEvent onPurchaseFailed;

    /// <summary>
    /// Created when the type is first used; Instance always returns this same object.
    /// </summary>
    private static IAPStoreManager instance = new IAPStoreManager();

    public TextAsset textAssetProductCatalog;

    /// <summary>
    /// Set by InitWithTextAsset; HasProductInCatalog reads it, so that call needs initialization
    /// first.
    /// </summary>
    private ProductCatalog catalog;
    /// <summary>
    /// Stays null until OnInitialized runs; InitiatePurchase uses this to detect an uninitialized
    /// store.
    /// </summary>
    protected IStoreController controller;
    protected IExtensionProvider extensions;

    public void InitWithTextAsset(TextAsset textAssetProductCatalog) {
        catalog = ProductCatalog.FromTextAsset(textAssetProductCatalog);

        var module = StandardPurchasingModule.Instance();

        // The FakeStore supports: no-ui (always succeeding), basic ui (purchase pass/fail), and 
        // developer ui (initialization, purchase, failure code setting). These correspond to 
        // the FakeStoreUIMode Enum values passed into StandardPurchasingModule.useFakeStoreUIMode.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(module);
        IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalog);
        // Initialization is asynchronous: the result arrives later through OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    public static IAPStoreManager Instance {
        get {
            return instance;
        }
    }

    public IStoreController StoreController {
        get {
            return controller;
        }
    }

    public IExtensionProvider ExtensionProvider {
        get {
            return extensions;
        }
    }

    /// <summary>
    /// Linear, case-sensitive scan of the catalog ids; returns false if no item matches exactly.
    /// </summary>
    public bool HasProductInCatalog(string productID) {
        foreach (ProductCatalogItem item in catalog.allProducts) {
            if (item.id == productID) {
                return true;
            }
        }
        return false;
    }

    public void InitiatePurchase(string productID) {
        // If Purchasing has not yet been set up ...
        if (controller == null) {
            // ... report the situation and stop trying to buy.
            Debug.LogError("Purchase failed because Purchasing was not initialized correctly");
            // The product argument is null here, so failure subscribers must accept a null
            // product.
            onPurchaseFailed.Invoke(null, PurchaseFailureReason.PurchasingUnavailable);
            return;
        }

        Debug.Log(productID);
        // Looks the id up among the products registered from the catalog; the id must match the
        // catalog id exactly.
        Product product = controller.products.WithID(productID);
        controller.InitiatePurchase(product);
    }

    /// <summary>
    /// Called by Unity IAP after a successful Initialize; only after this can purchases and
    /// restores work.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        this.controller = controller;
        this.extensions = extensions;
    }

    /// <summary>
    /// Only logs, so controller stays null and later purchases take the failure branch in
    /// InitiatePurchase.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.LogError(string.Format("Purchasing failed to initialize. Reason: {0}", error.ToString()));
    }

    /// <summary>
    /// Returning Complete tells Unity IAP the transaction is finished, so it is not delivered
    /// again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        onPurchaseComplete(e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
        onPurchaseFailed(product, reason);
    }

    /// <summary>
    /// Every branch goes through ExtensionProvider, so this needs OnInitialized to have run.
    /// Android is handled only for the Samsung and CloudMoolah stores.
    /// </summary>
    public void Restore() {
        if (Application.platform == RuntimePlatform.WSAPlayerX86
            || Application.platform == RuntimePlatform.WSAPlayerARM
            || Application.platform == RuntimePlatform.WSAPlayerX64)
        {
            Instance.ExtensionProvider.GetExtension<IMicrosoftExtensions>().RestoreTransactions();
        } else if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.tvOS)
        {
            Instance.ExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(OnTransactionsRestored);
        } else if (Application.platform == RuntimePlatform.Android && StandardPurchasingModule.Instance().appStore == AppStore.SamsungApps)
        {
            Instance.ExtensionProvider.GetExtension<ISamsungAppsExtensions>().RestoreTransactions(OnTransactionsRestored);
        } else if (Application.platform == RuntimePlatform.Android && StandardPurchasingModule.Instance().appStore == AppStore.CloudMoolah)
        {
            // A restore state counts as success unless it is RestoreFailed or NotKnown.
            Instance.ExtensionProvider.GetExtension<IMoolahExtension>().RestoreTransactionID((state) => {
                OnTransactionsRestored(
                state != RestoreTransactionIDState.RestoreFailed &&
                state != RestoreTransactionIDState.NotKnown);
            });
        } else
        {
            Debug.LogWarning(Application.platform.ToString() + " is not a supported platform for the Codeless IAP restore button");
        }
    }

    void OnTransactionsRestored(bool success) {
        Debug.Log("Transactions restored: " + success);
    }
}
