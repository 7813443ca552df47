// Stand-in for Unity In-App Purchasing's products (a billing service that can't be had here). A product
// has no receipt until it is paid, and nothing here pays.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id;
		public ProductDefinition(string id) { this.id = id; }
	}

	public class Product
	{
		public ProductDefinition definition;
		public string receipt;
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
		public Product(ProductDefinition definition) { this.definition = definition; }
	}
}
