/*
 * Sells real-money products through Unity IAP. Init asks the PlayFab back end for the items of the
 * IAP store, registers each item ID as a product and starts Unity Purchasing with this object as
 * the listener. OnInitialized then stores the controller and extensions that every purchase and
 * restore call needs. Shop bundles register through AddButton, and each purchase result or failure
 * is routed by product ID to the matching bundle.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Real-money purchases. The products are the items of the back end's IAP store; each shop bundle registers
/// itself while enabled, and a purchase is handed to the bundle with that item ID.
/// </summary>
public class IAPMgr : MonoBehaviour, IStoreListener {
    /// <summary>
    /// Assigned in Awake, so it is null until an IAPMgr has woken.
    /// </summary>
    public static IAPMgr Instance;

    /// <summary>
    /// These three flags are set only when the catalog arrives and only on Android; elsewhere they
    /// stay false.
    /// </summary>
    public bool isGooglePlayStoreSelected;
    public bool isAmazonAppsStoreSelected;
    public bool isSamsungAppsStoreSelected;

    // Durable packs are bought once; the gem bundles can be bought again.
    static readonly string[] durableItems = { Constants.IAP_NOAds, Constants.IAP_coin_doubler, "starter_pack_bundle" };

    /// <summary>
    /// OnInitialized sets both together, and every purchase and restore path refuses to run until
    /// then.
    /// </summary>
    IStoreController storeController;
    IExtensionProvider storeExtensions;
    /// <summary>
    /// Bundles that registered through AddButton; a bundle already in the list is not added twice.
    /// </summary>
    readonly List<ShopIAPBundle> buttons = new List<ShopIAPBundle>();

    void Awake() {
        // Keeps the whole root object across scene loads, so the store and its registered bundles
        // outlive the scene that set them up.
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }

    bool IsInitialized {
        get { return storeController != null && storeExtensions != null; }
    }

    /// <summary>
    /// Called each time the catalog arrives; the store is set up once, from the items of the IAP store.
    /// </summary>
    public void Init() {
        // Once OnInitialized has run, further catalog arrivals change nothing.
        if (IsInitialized)
            return;

        GetStoreItemsRequest request = new GetStoreItemsRequest { CatalogVersion = Constants.CATALOG_VER, StoreId = Constants.STORE_IAP };
        PlayFabClientAPI.GetStoreItems(request, result => {
            StandardPurchasingModule module = StandardPurchasingModule.Instance();
            bool android = Application.platform == RuntimePlatform.Android;
            isGooglePlayStoreSelected = android && module.appStore == AppStore.GooglePlay;
            isAmazonAppsStoreSelected = android && module.appStore == AppStore.AmazonAppStore;
            isSamsungAppsStoreSelected = android && module.appStore == AppStore.SamsungApps;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            foreach (StoreItem item in result.Store) {
                // Each store item's ID becomes its product ID. An ID listed in durableItems, such
                // as the coin doubler, is NonConsumable; any other ID, such as a gem bundle, is
                // Consumable.
                builder.AddProduct(item.ItemId, System.Array.IndexOf(durableItems, item.ItemId) >= 0 ? ProductType.NonConsumable : ProductType.Consumable);
            }
            // Unity IAP answers through the IStoreListener methods below; only OnInitialized makes
            // IsInitialized true.
            UnityPurchasing.Initialize(this, builder);
        }, error => {
            // Nothing is stored on failure, so a later Init call asks again.
            Debug.Log("IAP store items not received: " + error.GenerateErrorReport());
        });
    }

    public void AddButton(ShopIAPBundle button) {
        if (!buttons.Contains(button))
            buttons.Add(button);
    }

    public void RemoveButton(ShopIAPBundle button) {
        buttons.Remove(button);
    }

    public bool HasProductInCatalog(string productID) {
        // Gives false both before initialization and for an ID that is not in the catalog.
        return IsInitialized && storeController.products.WithID(productID) != null;
    }

    public void InitiateIAPPurchase(string productID) {
        if (!IsInitialized) {
            InfoPopup.Instance.ShowMessage("Store not ready, try later", 2.0f, 1.0f, Color.red, true);
            return;
        }

        Product product = storeController.products.WithID(productID);
        if (product == null) {
            InfoPopup.Instance.ShowMessage("Product not available", 2.0f, 1.0f, Color.red, true);
            return;
        }

        DBMgr.Log(">> Initiating IAP purchase: " + productID);
        // The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
        storeController.InitiatePurchase(product);
    }

    /// <summary>
    /// Restoring is offered where the store supports it: Google Play on Android, the App Store on iOS.
    /// </summary>
    public bool ShouldShowRestoreBtn() {
        // On Android the Google Play flag decides; iOS qualifies by platform alone. So, for
        // example, an Amazon build gives false.
        return IsInitialized && (isGooglePlayStoreSelected || Application.platform == RuntimePlatform.IPhonePlayer);
    }

    public void OnRestorePurchases() {
        if (!IsInitialized) {
            InfoPopup.Instance.ShowMessage("Store not ready, try later", 2.0f, 1.0f, Color.red, true);
            return;
        }

        System.Action<bool> onRestored = success => {
            DBMgr.Log(">> Restore purchases: " + success);
            InfoPopup.Instance.ShowMessage(success ? "Purchases restored" : "Restore failed, try later", 2.0f, 1.0f, success ? Color.white : Color.red, true);
        };

        // Any platform other than iPhone takes the Google Play branch; ShouldShowRestoreBtn limits
        // the button to these two cases.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(onRestored);
        else
            storeExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(onRestored);
    }

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        storeController = controller;
        storeExtensions = extensions;
        DBMgr.Log(">> IAP initialized with " + controller.products.all.Length + " products");
    }

    /// <summary>
    /// The bundle showing this item validates and grants it. Without one the purchase is left pending.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        ShopIAPBundle button = FindButton(e.purchasedProduct.definition.id);
        if (button == null) {
            DBMgr.Log(">> No bundle for purchased product: " + e.purchasedProduct.definition.id);
            // A pending transaction stays unfinished, so Unity IAP can deliver it again later, for
            // instance once the bundle has registered.
            return PurchaseProcessingResult.Pending;
        }
        // The bundle's result decides whether Unity IAP finishes the transaction.
        return button.ProcessPurchase(e);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
        ShopIAPBundle button = FindButton(product.definition.id);
        if (button != null)
            button.OnPurchaseFailed(product, reason);

        // The message is shown whether or not a bundle handled the failure.
        InfoPopup.Instance.ShowMessage("Purchase failed: " + reason, 2.0f, 1.0f, Color.red, true);
    }

    #endregion

    ShopIAPBundle FindButton(string itemID) {
        // Returns the first registered bundle with this itemID, skipping destroyed entries; gives
        // null if none matches.
        return buttons.Find(b => b != null && b.itemID == itemID);
    }
}
