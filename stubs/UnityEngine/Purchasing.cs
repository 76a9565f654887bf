// Stand-in for Unity IAP (billing): every purchase is answered unpaid, unless a test calls PayNextPurchaseForTest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public static class UnityPurchasing
    {
        internal static bool payNext;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener is told at once, inside Initialize, while Unity IAP answers later and
            // asynchronously.
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }

        // For tests only: the next single purchase is paid and goes to ProcessPurchase.
        public static void PayNextPurchaseForTest()
        {
            payNext = true;
        }

        class Extensions : IExtensionProvider { }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<ProductDefinition> products;

            public Store(IStoreListener listener, List<ProductDefinition> products)
            {
                this.listener = listener;
                this.products = new List<ProductDefinition>(products);
            }

            public void InitiatePurchase(string productId)
            {
                ProductDefinition definition = products.Find(p => p.id == productId);
                Product product = new Product(definition ?? new ProductDefinition(productId, ProductType.Consumable));
                if (definition == null)
                {
                    Console.WriteLine("store: " + productId + " unavailable");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (payNext)
                {
                    payNext = false;
                    Console.WriteLine("store: " + productId + " paid");
                    // Whatever ProcessPurchase returns is ignored, so Pending has no effect; Unity
                    // IAP keeps a pending purchase and hands it over again.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Console.WriteLine("store: " + productId + " unpaid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
