// Stand-in for the Unity in-app purchasing library (UnityEngine.Purchasing): a store that initializes at once, prices
// each product at its back-end catalog item's RM price (cents, in USD) and answers every purchase unpaid
// (OnPurchaseFailed). Stand-in only: StandInStore.PayNextPurchase, set by a test, makes the next purchase paid;
// ProcessPurchase then gets a Google Play style receipt ("Store", "Payload" holding "json" and "signature").
// Restoring restores nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable, NonConsumable }
    public enum AppStore { GooglePlay, AmazonAppStore, SamsungApps, AppleAppStore }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IGooglePlayStoreExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public class ProductDefinition {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductDefinition(string id) { this.id = storeSpecificId = id; }
    }

    public class ProductMetadata {
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
        internal Product(ProductDefinition definition) {
            this.definition = definition;
            var item = PlayFab.Backend.Item(definition.id);
            metadata = new ProductMetadata { localizedPrice = (item?.VirtualCurrencyPrices.GetValueOrDefault("RM") ?? 0) / 100m, isoCurrencyCode = "USD" };
        }
        public override string ToString() { return definition.id; }
    }

    public class ProductCollection {
        public Product[] all { get; private set; }
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule {
        public AppStore appStore { get { return Application.platform == RuntimePlatform.Android ? AppStore.GooglePlay : AppStore.AppleAppStore; } }
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The product type is dropped in this stub, unlike Unity, where the product definition
        /// keeps it as its type.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            var store = new StandInStore(listener, new ProductCollection(builder.definitions.Select(d => new Product(d)).ToArray()));
            listener.OnInitialized(store, store);
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions {
        public static bool PayNextPurchase;
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static int orders;
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StandInStore(IStoreListener listener, ProductCollection products) {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product) {
            if (!PayNextPurchase) {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            PayNextPurchase = false;
            string token = Guid.NewGuid().ToString("N");
            string json = JsonSerializer.Serialize(new Dictionary<string, object> {
                { "orderId", "GPA.0000-" + (++orders).ToString("D4") }, { "packageName", Application.bundleIdentifier },
                { "productId", product.definition.id }, { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 }, { "purchaseToken", token }
            }, plain);
            string payload = JsonSerializer.Serialize(new Dictionary<string, object> { { "json", json }, { "signature", "standin-signature" } }, plain);
            product.transactionID = token;
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, object> {
                { "Store", "GooglePlay" }, { "TransactionID", token }, { "Payload", payload }
            }, plain);
            // The value ProcessPurchase returns is ignored in this stub. In Unity, returning
            // Pending leaves the purchase pending until the app confirms it, and Unity hands it
            // back again later.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(IStoreExtension)this; }

        public void RestoreTransactions(Action<bool> callback) { callback(true); }
    }
}
