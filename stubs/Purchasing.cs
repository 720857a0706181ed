// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service, and not a store: only the
// members that the game's purchasers call. It answers half a simulated second later, as a store
// does, from its own small price list; a purchase goes unpaid unless a test turns on
// StandInStore.TakesPayment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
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

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    /// <summary>A product's store-specific ids, by store name.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, string store) => byStore[store] = id;

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module passed in is ignored here, unlike Unity IAP, where the module sets up the
        /// platform's store.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = StandInStore.StoreName;
            string storeSpecificId = storeIDs.FirstOrDefault(p => p.Key == store).Value ?? id;
            products.Add(new ProductDefinition(id, storeSpecificId, type));
            return this;
        }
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
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, string receipt = null)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.receipt = receipt;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        /// <summary>
        /// This is always true in this stub; in Unity IAP it is false for a product that the store
        /// did not return.
        /// </summary>
        public bool availableToPurchase => true;

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId;

        internal ProductCollection(IEnumerable<Product> products)
        {
            byId = products.ToDictionary(p => p.definition.id);
        }

        /// <summary>Null for an id that was not added.</summary>
        public Product WithID(string id) => byId.TryGetValue(id, out Product product) ? product : null;

        internal IEnumerable<Product> all => byId.Values;
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers the listener with OnInitialized, a round trip later.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Controller controller = new StandInStore.Controller(listener, builder);
            Engine.Answer(StandInStore.RoundTrip, () => listener.OnInitialized(controller, controller));
        }
    }

    /// <summary>The stand-in store: its price list, its account and its receipts.</summary>
    public static class StandInStore
    {
        // The simulated seconds that the store takes to answer.
        internal const double RoundTrip = 0.5;

        /// <summary>Off: every purchase fails unpaid. Only a test turns it on.</summary>
        public static bool TakesPayment { get; set; }

        // The price list, as the store's dashboard holds it, by product id.
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Gems100", "$0.99" }, { "Gems300", "$2.99" }, { "Gems600", "$4.99" },
            { "Gems1400", "$9.99" }, { "Gems3000", "$19.99" }, { "Gems7000", "$39.99" },
            { "Pack_S", "$1.99" }, { "Pack_M", "$3.99" }, { "RemoveAd", "$2.99" },
        };

        // Non-consumables paid for on this account, which RestoreTransactions delivers again.
        static readonly HashSet<string> paidNonConsumables = new HashSet<string>();

        internal static string StoreName =>
            Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;

        internal sealed class Receipt
        {
            public string Store { get; set; }
            public string AppIdentifier { get; set; }
            public string ProductId { get; set; }
            public string TransactionId { get; set; }
            public DateTime PurchaseDate { get; set; }
        }

        internal sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            internal Controller(IStoreListener listener, ConfigurationBuilder builder)
            {
                this.listener = listener;
                products = new ProductCollection(builder.products.Select(d =>
                    new Product(d, new ProductMetadata(prices.TryGetValue(d.id, out string price) ? price : string.Empty))));
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product) => Engine.Answer(RoundTrip, () =>
            {
                if (!TakesPayment)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                if (product.definition.type == ProductType.NonConsumable)
                {
                    paidNonConsumables.Add(product.definition.id);
                }
                Deliver(product);
            });

            void Deliver(Product product)
            {
                product.receipt = JsonSerializer.Serialize(new Receipt
                {
                    Store = StoreName,
                    AppIdentifier = Application.identifier,
                    ProductId = product.definition.id,
                    TransactionId = Guid.NewGuid().ToString("N"),
                    PurchaseDate = DateTime.UtcNow,
                });
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            public void RestoreTransactions(Action<bool> callback) => Engine.Answer(RoundTrip, () =>
            {
                callback(true);
                foreach (Product product in products.all.Where(p => paidNonConsumables.Contains(p.definition.id)))
                {
                    Deliver(product);
                }
            });
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public string purchaseState { get; internal set; }
        public string purchaseToken { get; internal set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public string originalTransactionIdentifier { get; internal set; }
        public DateTime subscriptionExpirationDate { get; internal set; }
        public DateTime cancellationDate { get; internal set; }
        public int quantity { get; internal set; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    /// <summary>Reads the stand-in store's receipts; the key data is not used.</summary>
    public class CrossPlatformValidator
    {
        readonly string appIdentifier;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            appIdentifier = appBundleId;
        }

        /// <summary>
        /// This checks only that the receipt parses and names this app. Unity IAP's validator also
        /// verifies the store's signature against the key data.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            StandInStore.Receipt receipt;
            try
            {
                receipt = JsonSerializer.Deserialize<StandInStore.Receipt>(unityIAPReceipt ?? string.Empty);
            }
            catch (JsonException)
            {
                throw new IAPSecurityException("The receipt cannot be read.");
            }
            if (receipt == null || receipt.AppIdentifier != appIdentifier)
            {
                throw new IAPSecurityException("The receipt was not issued for " + appIdentifier + ".");
            }
            if (receipt.Store == AppleAppStore.Name)
            {
                // The quantity is fixed at 1 and originalTransactionIdentifier repeats the
                // transaction id, where a real Apple receipt carries its own values.
                return new IPurchaseReceipt[] { new AppleInAppPurchaseReceipt { productID = receipt.ProductId, transactionID = receipt.TransactionId, purchaseDate = receipt.PurchaseDate, originalTransactionIdentifier = receipt.TransactionId, quantity = 1 } };
            }
            // The purchaseToken repeats the transaction id here, while Google Play issues a
            // separate purchase token.
            return new IPurchaseReceipt[] { new GooglePlayReceipt { productID = receipt.ProductId, transactionID = receipt.TransactionId, purchaseDate = receipt.PurchaseDate, purchaseState = "Purchased", purchaseToken = receipt.TransactionId } };
        }
    }

    /// <summary>Stand-in for the store's generated key data: placeholder bytes, decoded by nothing.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    /// <summary>Stand-in for the store's generated key data: placeholder bytes, decoded by nothing.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
