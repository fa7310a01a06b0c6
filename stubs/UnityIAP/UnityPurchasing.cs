// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers unpaid. Initialize hands the listener a
// controller with the configured products (price text "$0.99", no receipt); InitiatePurchase prints the
// request and fails it as UserCancelled. Only a test's own call may pay: setting TestPaysNextPurchase makes
// the next purchase complete through ProcessPurchase, after which the product has a receipt (kept for
// non-consumables while the engine runs). Nothing in the game or host sets it. No network.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { ProductUnavailable, UserCancelled }

	public enum InitializationFailureReason { }

	public interface IPurchasingModule
	{
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		internal readonly List<Product> list = new List<Product>();

		public Product WithID(string id)
		{
			return list.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition { id = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Test hook only: the next InitiatePurchase is paid and completes. Cleared when used and on engine reset.</summary>
		public static bool TestPaysNextPurchase;

		// Receipts of paid non-consumables by product id, as the store would remember them.
		internal static readonly Dictionary<string, string> ownedReceipts = new Dictionary<string, string>();

		static UnityPurchasing()
		{
			EngineHost.Resetting += () =>
			{
				TestPaysNextPurchase = false;
				ownedReceipts.Clear();
			};
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener);
			foreach (ProductDefinition definition in builder.definitions)
			{
				string receipt;
				ownedReceipts.TryGetValue(definition.id, out receipt);
				store.products.list.Add(new Product
				{
					definition = definition,
					metadata = new ProductMetadata { localizedPriceString = "$0.99" },
					receipt = receipt
				});
			}
			Debug.Log("[UnityIAP] initialized with " + builder.definitions.Count + " products");
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			readonly ProductCollection collection = new ProductCollection();

			public Store(IStoreListener listener)
			{
				this.listener = listener;
			}

			public ProductCollection products { get { return collection; } }

			public void InitiatePurchase(string productId)
			{
				Product product = collection.WithID(productId);
				if (product == null)
				{
					Debug.Log("[UnityIAP] purchase " + productId + ": unknown product");
					listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				InitiatePurchase(product);
			}

			public void InitiatePurchase(Product product)
			{
				if (!TestPaysNextPurchase)
				{
					Debug.Log("[UnityIAP] purchase " + product.definition.id + " " + product.metadata.localizedPriceString + ": not paid");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
					return;
				}
				TestPaysNextPurchase = false;
				product.receipt = "test-receipt:" + product.definition.id;
				if (product.definition.type != ProductType.Consumable)
					ownedReceipts[product.definition.id] = product.receipt;
				Debug.Log("[UnityIAP] purchase " + product.definition.id + ": paid by test");
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				// The store gives back every paid non-consumable through ProcessPurchase.
				foreach (Product product in collection.list.Where(p => ownedReceipts.ContainsKey(p.definition.id)))
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				Debug.Log("[UnityIAP] restore transactions");
				if (callback != null)
					callback(true);
			}
		}
	}
}
