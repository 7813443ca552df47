// Stand-in for Unity In-App Purchasing's setup and store (a billing service that can't be had here): the
// builder keeps the products and the Google Play key, Initialize answers the listener on the next frame,
// and a purchase fails there as unpaid. Nothing here pays.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public interface IStoreConfiguration { }

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public class ConfigurationBuilder
	{
		class GooglePlayConfiguration : IGooglePlayConfiguration
		{
			public string PublicKey;
			public void SetPublicKey(string key) { PublicKey = key; }
		}

		readonly GooglePlayConfiguration m_google = new GooglePlayConfiguration();
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			Products.Add(new ProductDefinition(id, id, type));
			return this;
		}

		// The Google Play store's settings: the only store configured here.
		public T Configure<T>() where T : IStoreConfiguration { return (T)(object)m_google; }
	}

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public enum PurchaseProcessingResult { Complete, Pending }

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		public PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public static class UnityPurchasing
	{
		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener m_listener;
			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
			{
				m_listener = listener;
				products = new ProductCollection(definitions.Select(d => new Product(d)).ToArray());
			}

			// A product with a receipt is processed; any other fails unpaid, as billing can't be reached.
			public void InitiatePurchase(Product product)
			{
				EngineHost.Post(() =>
				{
					if (product == null || !products.all.Contains(product)) m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					else if (!product.hasReceipt) m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
					else if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) ConfirmPendingPurchase(product);
				});
			}

			// A finished consumable is used up: its receipt goes.
			public void ConfirmPendingPurchase(Product product)
			{
				if (product.definition.type == ProductType.Consumable) product.receipt = null;
			}
		}

		static Store s_store;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var definitions = builder.Products.ToList();
			EngineHost.Post(() =>
			{
				if (definitions.Count == 0)
				{
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}
				s_store = new Store(listener, definitions);
				listener.OnInitialized(s_store, s_store);
			});
		}
	}
}
