/*
 * Connects the game to IAPStoreManager, records owned products locally and reports subscriptions
 * to a remote server. Awake must run before the static helpers. It saves the device id into
 * UserInfo, sets Instance, initializes the store from the catalog asset and subscribes to purchase
 * outcomes. A completed purchase with a valid receipt is marked as owned in PlayerPrefs with a
 * device-bound SHA1 token, parsed as a Google Play receipt and sent to the server. On a SUCCESS
 * reply, currentSubscription is raised to the highest ProductList seen, and either the pending
 * onPurchaseFinished callback runs once or the menu panel is shown. Currency balances are plain
 * PlayerPrefs integers.
 */
using UnityEngine;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing;
using System;
using Boomlagoon.JSON;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using UnityEngine.Analytics;

public class InAppManager : MonoBehaviour {

    /// <summary>
    /// valide and availableDays come from the server reply; a non-success reply gives false and 0.
    /// </summary>
    public delegate void OnSubscriptionValidationCompleted(bool valide, int availableDays);
    public delegate void OnPurchaseFinished(string bundleId);
    
    private static System.IO.StreamWriter streamWriter;

    public static InAppManager Instance;

    /// <summary>
    /// Raised only when a server reply names a product ranked at least as high in ProductList
    /// order, so it never goes down here.
    /// </summary>
    public static ProductList currentSubscription;

    /// <summary>
    /// Prefix joined to lowercase product ids to form store ids, and stripped from server product
    /// ids before they are parsed into ProductList.
    /// </summary>
    private static string applicationBundleId = "com.example.tkd.scout.system.";

    public TextAsset textAssetProductCatalog;

    public string[] listOfFreeProducts;

    public OnSubscriptionValidationCompleted onSubscriptionValidationCompleted;
    public OnPurchaseFinished onPurchaseFinished;

    private IAPStoreManager storeManager;

    /// <summary>
    /// Set when a purchase starts and cleared when it completes or fails.
    /// </summary>
    private static bool logPurchase = false;

    public void Awake() {
        // Loads the stored user info, replaces fullName with the device identifier and saves it
        // back.
        UserInfo.getUserInfo().load();
        UserInfo.getUserInfo().fullName = SystemInfo.deviceUniqueIdentifier;
        UserInfo.getUserInfo().save();
        // Set before the store is initialized because the purchase callbacks and static helpers
        // reach this object through Instance.
        Instance = this;
        IAPStoreManager.Instance.InitWithTextAsset(textAssetProductCatalog);
        // Adds to the shared IAPStoreManager delegates, so each Awake on another instance adds one
        // more subscription.
        IAPStoreManager.Instance.onPurchaseComplete += OnPurchaseCompleted;
        IAPStoreManager.Instance.onPurchaseFailed += OnPurchaseFailure;
    }

    /// <summary>
    /// Example: "Gold" becomes the prefix followed by "gold".
    /// </summary>
    public static string GetProductBundleId(string productId) {
        productId = productId.ToLower();
        return applicationBundleId + productId;
    }

    void Start() {
    }

    public static string GetProdutcPrice(string productId) {
        productId = GetProductBundleId(productId).ToLower();
        return string.Empty;
    }

    /// <summary>
    /// Replaces any earlier callback; it is cleared only after a successful server save, so it
    /// fires at most once per success.
    /// </summary>
    public static void StartPurchase(string productId, OnPurchaseFinished onPurchaseFinished) {
        Instance.onPurchaseFinished = onPurchaseFinished;
        StartPurchase(productId);
    }
    /// <summary>
    /// The store is asked for the full prefixed lowercase id, so catalog ids must be in that form.
    /// </summary>
    public static void StartPurchase(string productId) {
        logPurchase = true;
        productId = productId.ToLower();
        IAPStoreManager.Instance.InitiatePurchase(GetProductBundleId(productId));
    }

    public static void RestoreAllPurchases() {
        IAPStoreManager.Instance.Restore();
    }

    /// <summary>
    /// A missing key reads as 0, so the first credit starts from zero; for example, 3 plus 5 stores
    /// 8.
    /// </summary>
    public static void CreditBalance(string balance, int value) {
        int balanceValue = PlayerPrefs.GetInt(balance) + value;
        PlayerPrefs.SetInt(balance, balanceValue);
    }

    /// <summary>
    /// Clamps at zero: a balance of 3 debited by 5 gives -2, which is stored as 0.
    /// </summary>
    public static void DebitBalance(string balance, int value) {
        int balanceValue = PlayerPrefs.GetInt(balance) - value;
        if (balanceValue < 0) {
            balanceValue = 0;
        }
        PlayerPrefs.SetInt(balance, balanceValue);
    }

    public static int GetCurrencyBalance(string balance) {
        return PlayerPrefs.GetInt(balance);
    }

    /// <summary>
    /// The key is the trimmed id while the hash uses the untrimmed id. OwnProduct looks the product
    /// up under the prefixed id from GetProductBundleId.
    /// </summary>
    public static void SetProductAsOwned(string bundleId) {
        PlayerPrefs.SetString(bundleId.Trim(), Instance.generateSHA1(bundleId));
    }

    /// <summary>
    /// The stored token must equal a hash freshly computed on this device, so a token copied from a
    /// device with a different identifier or model is rejected.
    /// </summary>
    public static bool OwnProduct(string productId) {
        string bundleId = GetProductBundleId(productId.ToLower());
        string data = PlayerPrefs.GetString(bundleId);
        if (!string.IsNullOrEmpty(data) && Instance.ValidateSHA1(bundleId, data)) {
            return true;
        } 
        return false;
    }

    /// <summary>
    /// StoreController is null until the store has initialized, so this must be called after that.
    /// </summary>
    public static void SetAllProductAsOwned() {
        foreach(Product product in IAPStoreManager.Instance.StoreController.products.all) {
            SetProductAsOwned(product.definition.id);
        }
    }

    /// <summary>
    /// Hashes the id joined with the device identifier and model as UTF-8 bytes; the 20-byte SHA1
    /// becomes a 28-character Base64 string.
    /// </summary>
    private string generateSHA1(string bundleId) {
        var sha1 = SHA1.Create();
        byte[] inputBytes = Encoding.UTF8.GetBytes(bundleId + SystemInfo.deviceUniqueIdentifier + SystemInfo.deviceModel);
        byte[] hash = sha1.ComputeHash(inputBytes);

        // Convert byte array to a string   
        string dataString = Convert.ToBase64String(hash);
        return dataString.Trim();
    }

    private bool ValidateSHA1(string bundleId, string data) {
        string code = generateSHA1(bundleId);
        return data.Trim() == code.Trim();
    }

    /// <summary>
    /// Validate throws IAPSecurityException for a receipt that fails validation, which turns into
    /// false. Other exception types are not caught and reach the caller. A passing receipt returns
    /// true after its contents are logged.
    /// </summary>
    private bool IsReceiptValid(string receipt) {
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), PlatformConfig.bundleID);
        try
        {    
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("=====================================");
            Debug.Log(receipt);
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result) {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
            Debug.Log("=====================================");
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fills the URL placeholders and sends a GET. The reply is a query string read through the
    /// shared QueryStringParser after Init. Any STATUS other than SUCCESS calls back with false and
    /// 0.
    /// </summary>
    public static void ValidateCurrentSubscription(OnSubscriptionValidationCompleted onSubscriptionValidationCompleted) {
        string url = ProtocalCommand.GET_VALIDATE_SUBSCRIPTION;
        url = url.Replace("#SESSION_ID#", RallaZaAPI.sessionId);
        url = url.Replace("#USER_ID#", SystemInfo.deviceUniqueIdentifier);
        url = url.Replace("#LANGUAGE_ID#", Application.systemLanguage.ToString());
        url = url.Replace("#SCOUT_VERSION#", PlatformConfig.applicationVersion);
        Debug.Log("DBG - Sending request...");
        RallaZaAPI.GetAPI().Get(url, (string response) => {
            Debug.Log("DBG - Processing response: " + response);
            QueryStringParser.Init(response);
            if (QueryStringParser.GetString("STATUS") == "SUCCESS") {
                Debug.Log("DBG - Response success...");

                string currentProductId = QueryStringParser.GetString("PRODUCT_ID").Replace(applicationBundleId, string.Empty);
                // Enum.Parse is case-sensitive and throws ArgumentException when the stripped id
                // is not a ProductList name.
                int currentProductIndex = (int)(ProductList)System.Enum.Parse(typeof(ProductList), currentProductId);

                //Se assinatura atual for menor
                if (currentSubscription < (ProductList)currentProductIndex) {
                    currentSubscription = (ProductList)System.Enum.Parse(typeof(ProductList), currentProductId);
                }

                Debug.Log("DBG - Call validation completed...");
                // The callback runs before the optional MSG_USER dialog is shown.
                onSubscriptionValidationCompleted(true, QueryStringParser.GetInt("AVAILABLE_DAYS"));
                
                if (!string.IsNullOrEmpty(QueryStringParser.GetString("MSG_USER"))) {
                    MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, QueryStringParser.GetString("MSG_USER"), LocalizationManager.GetText("MSG_OK"), null, null);
                }
            } else {
                onSubscriptionValidationCompleted(false, 0);
            }
        });
    }

    /// <summary>
    /// Reports a Google Play order's package, product and purchase token to the server. Only a
    /// SUCCESS reply has any effect: the product is marked owned, the subscription level is raised,
    /// and then the pending callback or the menu panel follows.
    /// </summary>
    public static void SaveCurrentSubscription(GooglePlayReceipt googlePlayReceipt) {
        string url = ProtocalCommand.SET_ENABLE_SUBSCRIPTION;
        url = url.Replace("#SESSION_ID#", RallaZaAPI.sessionId);
        url = url.Replace("#USER_ID#", SystemInfo.deviceUniqueIdentifier);
        url = url.Replace("#PACKAGE_ID#", googlePlayReceipt.googlePlayPayload.googlePlayOrder.packageName);
        url = url.Replace("#PRODUCT_ID#", googlePlayReceipt.googlePlayPayload.googlePlayOrder.productId);
        url = url.Replace("#TOKEN_ID#", googlePlayReceipt.googlePlayPayload.googlePlayOrder.purchaseToken);
        url = url.Replace("#LANGUAGE_ID#", Application.systemLanguage.ToString());
        url = url.Replace("#SCOUT_VERSION#", PlatformConfig.applicationVersion);

        RallaZaAPI.GetAPI().Get(url, (string response) => {
            Debug.Log(response);
            QueryStringParser.Init(response);
            if (QueryStringParser.GetString("STATUS") == "SUCCESS") {
                SetProductAsOwned(googlePlayReceipt.googlePlayPayload.googlePlayOrder.productId);

                string currentProductId = googlePlayReceipt.googlePlayPayload.googlePlayOrder.productId.Replace(applicationBundleId, string.Empty);
                // Example: a product id equal to the prefix followed by a name is reduced to that
                // name, which must match a ProductList member exactly.
                int currentProductIndex = (int)(ProductList)System.Enum.Parse(typeof(ProductList), currentProductId);

                //Se assinatura atual for menor ou igual

                if (currentSubscription <= (ProductList)currentProductIndex) {
                    currentSubscription = (ProductList)System.Enum.Parse(typeof(ProductList), currentProductId);
                }

                if (Instance.onPurchaseFinished != null) 
                {
                    Instance.onPurchaseFinished(googlePlayReceipt.googlePlayPayload.googlePlayOrder.productId);
                } 
                else 
                {
                    PanelManager.showPanel("PanelMenuAction");
                }
                // Cleared so a callback passed to StartPurchase is not reused; later purchases
                // without a callback show PanelMenuAction instead.
                Instance.onPurchaseFinished = null;
            }
        });
    }

    /// <summary>
    /// Apple variant: the raw receipt string is POSTed as UTF-8 JSON, and the server gets its size
    /// through #TOKEN_SIZE#.
    /// </summary>
    public static void SaveCurrentAppleSubscription(UnityEngine.Purchasing.Product product) {
        byte[] payload;
        payload = System.Text.Encoding.UTF8.GetBytes(product.receipt);      
        string url = ProtocalCommand.SET_ENABLE_SUBSCRIPTION_APPLE;
        url = url.Replace("#SESSION_ID#", RallaZaAPI.sessionId);
        url = url.Replace("#USER_ID#", SystemInfo.deviceUniqueIdentifier);
        url = url.Replace("#PACKAGE_ID#", PlatformConfig.bundleID);
        url = url.Replace ("#PRODUCT_ID#", product.definition.id);
        // Byte count rather than character count, so the two differ when the receipt has non-ASCII
        // characters.
        url = url.Replace("#TOKEN_SIZE#", payload.Length.ToString());
        url = url.Replace("#LANGUAGE_ID#", Application.systemLanguage.ToString());
        url = url.Replace("#SCOUT_VERSION#", PlatformConfig.applicationVersion);
        RallaZaAPI.GetAPI().Post(url, payload , "application/json", (string response) => {
            Debug.Log(response);
            QueryStringParser.Init(response);
            if (QueryStringParser.GetString("STATUS") == "SUCCESS") {
                SetProductAsOwned(product.definition.id);
                string currentProductId = product.definition.id.Replace(applicationBundleId, string.Empty);
                int currentProductIndex = (int)(ProductList)System.Enum.Parse(typeof(ProductList), currentProductId);
                //Se assinatura atual for menor ou igual
                if (currentSubscription <= (ProductList)currentProductIndex) {
                    currentSubscription = (ProductList)System.Enum.Parse(typeof(ProductList), currentProductId);
                }
                if (Instance.onPurchaseFinished != null) {
                    Instance.onPurchaseFinished(product.definition.id);
                } else {
                    PanelManager.showPanel("PanelMenuAction");
                }
                Instance.onPurchaseFinished = null;
            }
        });
    }

    /// <summary>
    /// The product is marked owned locally before the server replies, then the receipt is parsed as
    /// a Google Play receipt and reported. A receipt that fails validation only records an
    /// Analytics custom event.
    /// </summary>
    public void OnPurchaseCompleted(Product product) {      
        if (IsReceiptValid(product.receipt)) {       
            SetProductAsOwned(product.definition.id);                    
            GooglePlayReceipt googlePlayReceipt = GooglePlayReceipt.FromJson(product.receipt);
            SaveCurrentSubscription(googlePlayReceipt);
            if(logPurchase) {
                logPurchase = false;
            }
        } 
        else {
            Analytics.CustomEvent("102");
        }
    }

    public void OnPurchaseFailure(Product product, PurchaseFailureReason purchaseFailureReason) {     
        logPurchase = false;
        // A duplicate transaction is treated as a completed purchase, so ownership and the server
        // report are processed again.
        if (purchaseFailureReason == PurchaseFailureReason.DuplicateTransaction) {
            OnPurchaseCompleted(product);
        } else {
            Debug.Log(purchaseFailureReason.ToString());
        }
    }
}
