// Stand-in for Unity IAP (UnityEngine.Purchasing): products, the codeless IAPButton and a store that
// answers unpaid. Only the tests (InternalsVisibleTo) may set the store to paid.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition;
        public string receipt;
        public string transactionID;
    }

    internal static class StandInStore
    {
        internal const string StoreName = "StandInStore";
        internal static bool Paid;

        internal static Product Purchase(ProductDefinition definition, out PurchaseFailureReason reason)
        {
            var product = new Product { definition = definition };
            reason = PurchaseFailureReason.PaymentDeclined;
            if (!Paid)
            {
                return null;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = MakeReceipt(definition.id, product.transactionID);
            return product;
        }

        internal static string MakeReceipt(string productId, string transactionId)
        {
            var payload = JsonSerializer.Serialize(new
            {
                productId,
                transactionId,
                purchaseTime = DateTime.UtcNow,
                bundleId = Application.identifier
            });
            return JsonSerializer.Serialize(new { Store = StoreName, TransactionID = transactionId, Payload = payload, Signature = Sign(payload) });
        }

        internal static string Sign(string payload)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(StoreName + payload)));
        }
    }

    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public ProductType productType = ProductType.NonConsumable;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void OnEnable()
        {
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
        }

        void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(PurchaseProduct);
        }

        void PurchaseProduct()
        {
            var definition = new ProductDefinition(productId, productType);
            var product = StandInStore.Purchase(definition, out var reason);
            if (product != null)
            {
                onPurchaseComplete.Invoke(product);
            }
            else
            {
                onPurchaseFailed.Invoke(new Product { definition = definition }, reason);
            }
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

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>
    /// Accepts only receipts of the stand-in store whose signature matches their payload and whose
    /// bundle id is this app's.
    /// </summary>
    public class CrossPlatformValidator
    {
        private readonly string appBundleId;

        /// <summary>
        /// The key and certificate arguments are ignored. Unity IAP's validator checks receipt
        /// signatures with them, while Validate here only compares Signature with the hex SHA-256
        /// that Sign computes from the store name and the payload.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                var receipt = JsonDocument.Parse(unityIAPReceipt).RootElement;
                var payloadText = receipt.GetProperty("Payload").GetString();
                if (receipt.GetProperty("Store").GetString() != StandInStore.StoreName ||
                    receipt.GetProperty("Signature").GetString() != StandInStore.Sign(payloadText))
                {
                    throw new IAPSecurityException("Receipt signature invalid");
                }
                var payload = JsonDocument.Parse(payloadText).RootElement;
                if (payload.GetProperty("bundleId").GetString() != appBundleId)
                {
                    throw new IAPSecurityException("Receipt is for another app");
                }
                return new IPurchaseReceipt[]
                {
                    new AppleInAppPurchaseReceipt
                    {
                        productID = payload.GetProperty("productId").GetString(),
                        transactionID = payload.GetProperty("transactionId").GetString(),
                        purchaseDate = payload.GetProperty("purchaseTime").GetDateTime()
                    }
                };
            }
            catch (Exception ex) when (ex is JsonException || ex is ArgumentNullException || ex is InvalidOperationException || ex is System.Collections.Generic.KeyNotFoundException)
            {
                throw new IAPSecurityException("Receipt malformed: " + ex.Message);
            }
        }
    }
}
