// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with its own prices that becomes ready on the next frame and never takes payment.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; }

        internal ProductMetadata(string price)
        {
            localizedPriceString = price;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }

        internal Product(string id, string price)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata(price);
        }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal void Add(Product product)
        {
            byId[product.definition.id] = product;
        }

        internal bool Contains(string id)
        {
            return byId.ContainsKey(id);
        }

        public Product WithID(string id)
        {
            return id != null && byId.TryGetValue(id, out Product product) ? product : null;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public sealed class StandInStore : IStoreController
    {
        readonly ProductCollection productCollection = new ProductCollection();

        StandInStore(IEnumerable<string> productIds)
        {
            int position = 0;
            foreach (string id in productIds)
            {
                if (id == null || productCollection.Contains(id)) continue;
                // Prices are made up from list position ($0.99, $1.99, ...) rather than fetched
                // from a store.
                productCollection.Add(new Product(id, string.Format(CultureInfo.InvariantCulture, "${0}.99", position)));
                position++;
            }
        }

        // Creates the store; onReady gets it at the start of the next frame, never at once.
        public static void Initialize(IEnumerable<string> productIds, Action<IStoreController> onReady)
        {
            var store = new StandInStore(productIds);
            PlayerLoop.RunNextFrame(() => onReady(store));
        }

        public ProductCollection products
        {
            get { return productCollection; }
        }

        /// <summary>
        /// Only logs; unlike Unity IAP, no purchase flow starts and no success or failure callback
        /// ever comes.
        /// </summary>
        public void InitiatePurchase(string productId)
        {
            Debug.Log("Purchase requested: " + productId);
            Debug.Log("Purchase not paid: " + productId);
        }
    }
}
