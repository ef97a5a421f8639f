// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: not the store, only the members that the shop scripts call.
// The host's part fills its catalogue, as a store's console would. A purchase answers unpaid; only a test's own call sets Store.pays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { PaymentDeclined }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	// A product's store-specific ids, by store.
	public class IDs : IEnumerable {
		internal Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, string store) { byStore[store] = id; }
		public IEnumerator GetEnumerator() { return byStore.GetEnumerator(); }
	}

	public class ProductDefinition {
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata {
		public string localizedTitle;
		public string localizedDescription = "";
		public string isoCurrencyCode;
		public decimal localizedPrice;
		public string localizedPriceString;
	}

	public class Product {
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
		public string transactionID;
		public string receipt;
	}

	public class ProductCollection {
		public Product[] all;

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct;
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider {
		T GetExtension<T>();
	}

	public interface IAppleExtensions {
		void RestoreTransactions(Action<bool> callback);
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public void AddProduct(string id, ProductType type, IDs storeIDs = null) {
			string store = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;
			string storeSpecificId = null;
			if (storeIDs == null || !storeIDs.byStore.TryGetValue(store, out storeSpecificId)) storeSpecificId = id;
			products.Add(new ProductDefinition { id = id, type = type, storeSpecificId = storeSpecificId });
		}
	}

	public static class UnityPurchasing {
		// As the real store, it answers later: on the host's next frame.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			Host.Later(() => Store.Answer(listener, builder));
		}
	}

	// The store: a catalogue of product id to price, in one currency. It offers each added product that it prices.
	public class Store : IStoreController, IExtensionProvider, IAppleExtensions {
		public static Dictionary<string, decimal> catalogue = new Dictionary<string, decimal>();
		public static string currency = "USD";
		public static bool pays;
		static HashSet<string> bought = new HashSet<string>();
		IStoreListener listener;
		public ProductCollection products { get; private set; }

		internal static void Answer(IStoreListener listener, ConfigurationBuilder builder) {
			Store store = new Store { listener = listener, products = new ProductCollection { all = builder.products.Select(Offer).ToArray() } };
			if (store.products.all.Any(p => p.availableToPurchase)) {
				listener.OnInitialized(store, store);
			} else {
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			}
		}

		static Product Offer(ProductDefinition definition) {
			bool priced = catalogue.TryGetValue(definition.id, out decimal price);
			// Unpriced products stay unavailable. The price string is the currency code, a space
			// and the number in the current culture, as in "EUR 2.29", while a real store gives
			// its own localized format.
			return new Product { definition = definition, availableToPurchase = priced, metadata = new ProductMetadata {
				localizedTitle = definition.id, isoCurrencyCode = currency, localizedPrice = price, localizedPriceString = currency + " " + price } };
		}

		public void InitiatePurchase(Product product) {
			// While pays is false this stub declines every purchase at once, where a real store
			// would ask the user to pay.
			if (!pays) {
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			if (product.definition.type == ProductType.NonConsumable) bought.Add(product.definition.id);
			listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}

		public T GetExtension<T>() { return (T)(object)this; }

		// Hands back each non-consumable bought before, then calls back.
		public void RestoreTransactions(Action<bool> callback) {
			foreach (Product product in products.all.Where(p => bought.Contains(p.definition.id))) {
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}
			// This stub always reports success, while the real restore can call back with false
			// when it fails.
			callback(true);
		}
	}
}
