// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. Initialize reports
// that purchasing is unavailable, so the game's store stays uninitialised, unless a test has called
// StoreStandIn.Open(); then products are listed and each purchase fails, except one that the test
// approved with StoreStandIn.Approve(productId), which goes to ProcessPurchase once.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        internal static bool open;
        internal static readonly List<string> approved = new List<string>();

        public static void Open() { open = true; }
        public static void Approve(string productId) { approved.Add(productId); }
        public static void Reset() { open = false; approved.Clear(); }
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// This is fixed at true; in Unity IAP it comes from the store's product metadata and can
        /// be false.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(List<Product> all) { this.all = all; }
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (!StoreStandIn.open)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            Store store = new Store(listener, builder.products.ConvertAll(d => new Product(d)));
            // This calls back before Initialize returns; Unity IAP reports initialisation later,
            // once the store has answered.
            listener.OnInitialized(store, store);
        }

        // The store: nothing was ever bought, so a restore finds nothing.
        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }
            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                // The callback runs before InitiatePurchase returns, and the result of
                // ProcessPurchase is ignored; in Unity IAP a Pending result keeps the purchase
                // open until it is confirmed.
                if (StoreStandIn.approved.Remove(product.definition.id)) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
            /// <summary>
            /// This answers true at once; Unity IAP's Apple restore first replays the restored
            /// purchases through ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
