/*
 * Plain class, not a MonoBehaviour, that sets Instance to itself in the constructor, so the most
 * recently constructed object is the one reachable through Instance. PurchaseProduct remembers the
 * id and forwards it unchanged to IAPStoreManager. Restore repeats IAPStoreManager's
 * platform-specific restore using that manager's extension provider. ProcessPurchase has the
 * store-listener shape: it logs, hands the product to onPurchaseComplete and returns Complete or
 * Pending according to consumePurchase. This class does not implement IStoreListener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;


public class UnityIAPController  {
    
    public delegate void OnPurchaseCompletedEvent(Product product);

    public static UnityIAPController Instance;

    public string productId;
    // Consumable: select this if the In-App Purchase is consumable this allows it to be purchased multiple times
    public bool consumePurchase = true;

    public OnPurchaseCompletedEvent onPurchaseComplete;

    public UnityIAPController() {
        Instance = this;
    }

    /// <summary>
    /// The id is forwarded as given, without the bundle prefix that InAppManager adds.
    /// </summary>
    private void PurchaseProduct(string producId) {
        productId = producId;
        Debug.Log("IAPButton.PurchaseProduct() with product ID: " + productId);
        IAPStoreManager.Instance.InitiatePurchase(productId);
    }

    void Restore() {
        if (Application.platform == RuntimePlatform.WSAPlayerX86
            || Application.platform == RuntimePlatform.WSAPlayerARM
            || Application.platform == RuntimePlatform.WSAPlayerX64)
        {
            // ExtensionProvider is null until IAPStoreManager has initialized, so none of these
            // branches work before that.
            IAPStoreManager.Instance.ExtensionProvider.GetExtension<IMicrosoftExtensions>().RestoreTransactions();
        } else if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.tvOS)
        {
            IAPStoreManager.Instance.ExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(OnTransactionsRestored);
        } else if (Application.platform == RuntimePlatform.Android && StandardPurchasingModule.Instance().appStore == AppStore.SamsungApps)
        {
            IAPStoreManager.Instance.ExtensionProvider.GetExtension<ISamsungAppsExtensions>().RestoreTransactions(OnTransactionsRestored);
        } else if (Application.platform == RuntimePlatform.Android && StandardPurchasingModule.Instance().appStore == AppStore.CloudMoolah)
        {
            // A restore state counts as success unless it is RestoreFailed or NotKnown.
            IAPStoreManager.Instance.ExtensionProvider.GetExtension<IMoolahExtension>().RestoreTransactionID((state) => {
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

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        Debug.Log(string.Format("ProcessPurchase(PurchaseEventArgs {0} - {1})", e, e.purchasedProduct.definition.id));
        onPurchaseComplete(e.purchasedProduct);
        // Pending tells Unity IAP the transaction is not finished, so it stays open and is
        // delivered again until it is confirmed.
        return consumePurchase ? PurchaseProcessingResult.Complete : PurchaseProcessingResult.Pending;
    }
}
