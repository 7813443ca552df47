// Stand-in for Unity In-App Purchasing's products (a billing service that can't be had here). A product
// has no receipt until it is paid, and nothing here pays.
using System;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
	}

	public class Product
	{
		public ProductDefinition definition;
		// The store's receipt in Unity IAP's wrapping: {"Store", "TransactionID", "Payload"}.
		public string receipt;
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
		public Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }
		public ProductCollection(Product[] products) { all = products; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
		public Product WithStoreSpecificID(string id) { return all.FirstOrDefault(p => p.definition.storeSpecificId == id); }
	}
}
