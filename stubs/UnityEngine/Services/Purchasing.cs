// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initializes with the catalog's products and answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum AppStore { NotSpecified, GooglePlay, XiaomiMiPay }
    public enum FakeStoreUIMode { StandardUser }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IUnityChannelExtensions : IStoreExtension { string GetLastPurchaseError(); }
    public interface IStoreConfiguration { }
    public interface IMicrosoftConfiguration : IStoreConfiguration { bool useMockBillingSystem { get; set; } }
    public interface IUnityChannelConfiguration : IStoreConfiguration { bool fetchReceiptPayloadOnPurchase { get; set; } }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;
        public static StandardPurchasingModule Instance() { return instance ?? (instance = new StandardPurchasingModule()); }
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        /// <summary>
        /// This is always NotSpecified here, whereas Unity reports the app store the build targets.
        /// </summary>
        public AppStore appStore { get { return AppStore.NotSpecified; } }
    }

    public class ConfigurationBuilder
    {
        class Config : IMicrosoftConfiguration, IUnityChannelConfiguration
        {
            public bool useMockBillingSystem { get; set; }
            public bool fetchReceiptPayloadOnPurchase { get; set; }
        }

        readonly Config config = new Config();
        public readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public IPurchasingModule module { get; private set; }

        /// <summary>
        /// Only the first module is kept and rest is ignored, whereas Unity's builder takes every
        /// module it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder { module = first };
        }

        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)config; }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        /// <summary>
        /// storeIDs is dropped here, so store-specific ids play no part, while Unity IAP maps the
        /// product to those ids per store; adding an id a second time keeps only the last
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        /// <summary>
        /// Every product is marked available here, whereas in Unity IAP availability comes from the
        /// store's answer.
        /// </summary>
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; availableToPurchase = true; }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }
        public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; private set; }
    }

    [Serializable] public class UnifiedReceipt { public string Payload; public string Store; public string TransactionID; }
    [Serializable] public class UnityChannelPurchaseReceipt { }

    public class StoreID
    {
        public string store;
        public string id;
    }

    /// <summary>One catalog entry: id, type, price (in currency) and the per-store ids.</summary>
    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public decimal price;
        public string currency = "USD";
        public string title = "";
        public string description = "";
        public List<StoreID> storeIDs = new List<StoreID>();
        public ICollection<StoreID> allStoreIDs { get { return storeIDs; } }
    }

    /// <summary>The product catalog, read from StreamingAssets/IAPProductCatalog.json
    /// ({"products":[{"id":..,"type":"Consumable","price":0.99,"currency":"USD","storeIDs":[{"store":..,"id":..}]}]}).</summary>
    public class ProductCatalog
    {
        public const string FileName = "IAPProductCatalog.json";
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();
        public ICollection<ProductCatalogItem> allProducts { get { return products; } }

        public static ProductCatalog LoadDefaultCatalog()
        {
            string path = Path.Combine(Application.streamingAssetsPath ?? "", FileName);
            if (!File.Exists(path)) return new ProductCatalog();
            ProductCatalog c = Newtonsoft.Json.JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(path)) ?? new ProductCatalog();
            if (c.products == null) c.products = new List<ProductCatalogItem>();
            return c;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener's OnInitialized or OnInitializeFailed runs before this call returns,
            // whereas Unity IAP answers asynchronously.
            StandInStore.Initialize(listener, builder);
        }
    }

    /// <summary>The store behind UnityPurchasing: no billing, so every purchase fails, unless a test has set
    /// AnswerPaidForTests, in which case a purchase completes through ProcessPurchase with a stand-in receipt.</summary>
    public static class StandInStore
    {
        public const string StoreName = "StandInStore";

        /// <summary>For tests only: when true a purchase is answered as paid. Nothing in the game or the Player sets it.</summary>
        public static bool AnswerPaidForTests = false;

        class Controller : IStoreController, IExtensionProvider, IUnityChannelExtensions
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }
            public string lastError = "";
            int transactions;

            public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }
            public string GetLastPurchaseError() { return lastError; }

            public void InitiatePurchase(Product product, string payload)
            {
                if (product == null || !product.availableToPurchase) { Fail(product, PurchaseFailureReason.ProductUnavailable); return; }
                if (!AnswerPaidForTests) { Fail(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.transactionID = StoreName + "." + (++transactions);
                product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new UnifiedReceipt { Store = StoreName, TransactionID = product.transactionID, Payload = "" });
                Debug.Log("[Purchasing] " + product.definition.id + ": paid (test), transaction " + product.transactionID);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            void Fail(Product product, PurchaseFailureReason reason)
            {
                string id = product != null ? product.definition.id : "";
                lastError = "{\"error\":\"" + reason + "\",\"purchaseInfo\":{\"productCode\":\"" + id + "\",\"gameOrderId\":\"\",\"orderQueryToken\":\"\"}}";
                Debug.Log("[Purchasing] " + id + ": not paid (" + reason + ")");
                listener.OnPurchaseFailed(product, reason);
            }
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, ProductCatalogItem> catalog = new Dictionary<string, ProductCatalogItem>();
            foreach (ProductCatalogItem item in ProductCatalog.LoadDefaultCatalog().products) if (item != null && item.id != null) catalog[item.id] = item;

            List<Product> list = new List<Product>();
            foreach (ProductDefinition d in builder.products)
            {
                ProductCatalogItem item;
                // A definition missing from the catalog gets price 0, currency USD and an empty
                // title and description, so its price string is "$0.00"; Unity IAP takes this
                // metadata from the store instead.
                catalog.TryGetValue(d.id, out item);
                string currency = item != null && !string.IsNullOrEmpty(item.currency) ? item.currency : "USD";
                decimal price = item != null ? item.price : 0m;
                list.Add(new Product(d, new ProductMetadata(PriceString(price, currency), item != null ? item.title : "", item != null ? item.description : "", currency, price)));
            }
            if (list.Count == 0)
            {
                Debug.Log("[Purchasing] Initialize failed: no products");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Debug.Log("[Purchasing] Initialized with " + list.Count + " products: " + string.Join(", ", list.Select(p => p.definition.id + " " + p.metadata.localizedPriceString)));
            Controller c = new Controller { listener = listener, products = new ProductCollection(list) };
            listener.OnInitialized(c, c);
        }

        static string PriceString(decimal price, string currency)
        {
            string n = price.ToString("0.00", CultureInfo.InvariantCulture);
            // Unity's localizedPriceString comes from the store in the user's locale, but here it
            // is built with the invariant culture: for example, 0.99 USD gives "$0.99" and 1.5 EUR
            // gives "1.50 EUR".
            return currency == "USD" ? "$" + n : n + " " + currency;
        }
    }
}
