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
    /// <summary>
    /// Only Consumable exists in this stub; Unity IAP also has NonConsumable and Subscription
    /// product types.
    /// </summary>
    public enum ProductType { Consumable }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; }
        public string storeSpecificId { get; }

        public override bool Equals(object obj) => obj is ProductDefinition other && other.id == id;
        public override int GetHashCode() => id?.GetHashCode() ?? 0;
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true in this stub; in Unity IAP it depends on what the store reported for the
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(IEnumerable<Product> products) => this.products = products.ToList();

        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    /// <summary>
    /// Empty in this stub, so a listener's ProcessPurchase cannot read which product was bought;
    /// Unity IAP passes it as purchasedProduct.
    /// </summary>
    public class PurchaseEventArgs
    {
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
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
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

        public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();

        /// <summary>The products asked for; a product id added a second time is ignored, as Unity IAP does.</summary>
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The storeIDs argument is ignored and the store-specific id is always the product id;
            // Unity IAP uses the id given for the current store.
            products.Add(new ProductDefinition(id, id));
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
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

            public Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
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
                    listener.ProcessPurchase(new PurchaseEventArgs());
                });
            }
        }

        class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() => this is T t ? t : default(T);

            // Nothing was ever bought, so there is nothing to restore.
            public void RestoreTransactions(Action<bool> callback) => Engine.NextFrame(() => callback(true));
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}
