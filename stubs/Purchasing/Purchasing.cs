// Stand-in for Unity IAP (UnityEngine.Purchasing), billing that answers unpaid: the store
// initialises with the products asked for; a purchase fails (PaymentDeclined) unless a test's own
// call approved it (StandardPurchasingModule.ApproveNextPurchase). Answers come a frame later.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public bool enabled => true;

        public override bool Equals(object obj) => obj is ProductDefinition other && other.id == id;
        public override int GetHashCode() => id?.GetHashCode() ?? 0;
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        public bool availableToPurchase => true;
        public bool hasReceipt => receipt != null;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(IEnumerable<Product> products) => this.products = products.ToList();

        public Product[] all => products.ToArray();
        public HashSet<Product> set => new HashSet<Product>(products);
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => products.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    /// <summary>The store-specific ids of a product, by store name.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class GooglePlay { public const string Name = "GooglePlay"; }

    public class ConfigurationBuilder
    {
        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        /// <summary>The products asked for; a product id added a second time is ignored, as Unity IAP does.</summary>
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        static readonly List<string> approved = new List<string>();

        public static StandardPurchasingModule Instance() => instance;

        /// <summary>Test-only: the next purchase of this product is paid (ProcessPurchase) instead of
        /// declined. Each call approves one purchase.</summary>
        public static void ApproveNextPurchase(string productId) => approved.Add(productId);

        internal static bool TakeApproval(string productId) => approved.Remove(productId);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d)).ToList();
            Engine.NextFrame(() =>
            {
                if (products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new Store(listener, products), new Extensions());
            });
        }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            int transactions;

            public Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product, string payload)
            {
                if (product == null) return;
                bool paid = StandardPurchasingModule.TakeApproval(product.definition.id);
                Engine.NextFrame(() =>
                {
                    if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.transactionID = "stand-in-" + (++transactions);
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\"}";
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }

            public void InitiatePurchase(string productId, string payload)
            {
                var product = products.WithID(productId);
                if (product == null)
                {
                    var unknown = new Product(new ProductDefinition(productId, productId, ProductType.Consumable));
                    Engine.NextFrame(() => listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                InitiatePurchase(product, payload);
            }

            public void InitiatePurchase(Product product) => InitiatePurchase(product, "");
            public void InitiatePurchase(string productId) => InitiatePurchase(productId, "");
            public void ConfirmPendingPurchase(Product product) { }
        }

        class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);

            // Nothing was ever bought, so there is nothing to restore.
            public void RestoreTransactions(Action<bool> callback) => Engine.NextFrame(() => callback(true));
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }

    public abstract class AbstractPurchasingModule : IPurchasingModule { }
}
