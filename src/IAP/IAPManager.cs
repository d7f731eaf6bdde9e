/*
 * Wraps the iOS StoreKit and Android billing plugins behind one lazily created, non-MonoBehaviour
 * singleton that reports results through three delegates. InitIAP takes the iOS path on an iPhone
 * player and otherwise sets up Android billing as a chain of callbacks. Connect leads to
 * OnBillingConnected, which requests product details, and then OnRetrieveAndroidProductsFinised
 * marks the manager initialized and reports each owned purchase. Purchases on either platform end
 * in OnProductPurchasedEvent. In the editor, the purchase methods fire success straight away
 * without a store.
 */
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
using SA.IOSNative.StoreKit;

namespace IAP {
	public class IAPManager {
		public System.Action OnIAPInitializedEvent;
		/// <summary>
		/// The arguments are the product ID, success, an error message that is empty on success,
		/// and whether the item was bought as consumable.
		/// </summary>
		public System.Action<string, bool, string, bool> OnProductPurchasedEvent;
		public System.Action<string> OnAndroidInventoryLoadedEvent;

		private bool m_isInit;
		/// <summary>
		/// Holds Android SKUs bought through PurchaseConsumableItem whose purchase result has not
		/// yet come back. The list is created only when Android setup passes its checks in InitIAP.
		/// </summary>
		private List<string> pendingConsumables;

		private static IAPManager _instance;

		private IAPManager(){
			m_isInit = false;
		}

		public static IAPManager SharedInstance {
			get {
				if (_instance == null) {
					_instance = new IAPManager ();
				}
				return _instance;
			}
		}

		public void InitIAP(List<string> iOSProductIDs, List<string> androidSKUs, string androidIAPSecret){
			// This check only logs; it does not stop the setup below from running again.
			if (m_isInit) {
				Debug.Log ("IAP already initialized...");
			}

			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				PaymentManager.OnStoreKitInitComplete += OnStoreKitInitCompleteHandler;
				PaymentManager.OnTransactionComplete += OnAppleTransactionComplete;
				for (int i = 0; i < iOSProductIDs.Count; i++) {
					Singleton<PaymentManager>.Instance.AddProductId (iOSProductIDs [i]);
				}
				Singleton<PaymentManager>.Instance.LoadStore ();
				// The iOS path returns here, so the Android SKUs and secret are never used on
				// iPhone.
				return;
			}

			// Without SKUs or a non-empty secret, Android setup stops before pendingConsumables is
			// created or billing connects, and the manager stays uninitialized.
			if (androidSKUs == null || androidSKUs.Count == 0 || androidIAPSecret == null || androidIAPSecret.Equals (string.Empty)) {
				Debug.Log ("Android Product Identifiers or Secret key couldn't be found.");
				return;
			}

			pendingConsumables = new List<string> ();

			AndroidNativeSettings.Instance.base64EncodedPublicKey = androidIAPSecret;
			for (int i = 0; i < androidSKUs.Count; i++) {
				AndroidInAppPurchaseManager.Client.AddProduct (androidSKUs [i]);
			}

			AndroidInAppPurchaseManager.ActionProductPurchased += OnAndroidProductPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed += OnAndroidProductConsumed;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

			AndroidInAppPurchaseManager.Client.Connect ();
		}

		public bool IsInAppInitialized(){
			return m_isInit;
		}

		public void PurchaseConsumableItem(string productID){
			if (Application.platform == RuntimePlatform.Android) {
				// Recording the SKU before buying lets OnAndroidProductPurchased tell consumables
				// from non-consumables.
				pendingConsumables.Add (productID);
				AndroidInAppPurchaseManager.Client.Purchase (productID);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Singleton<PaymentManager>.Instance.BuyProduct (productID);
				// The iOS preloader stays up until OnAppleTransactionComplete hides it.
				IOSNativeUtility.ShowPreloader ();
			} else if (Application.isEditor && OnProductPurchasedEvent != null) {
				OnProductPurchasedEvent (productID, true, string.Empty, true);
			}
		}

		public void PurchaseNonConsumableItem(string productID){
			if (Application.platform == RuntimePlatform.Android) {
				AndroidInAppPurchaseManager.Client.Purchase (productID);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Singleton<PaymentManager>.Instance.BuyProduct (productID);
				IOSNativeUtility.ShowPreloader ();
			} else if (Application.isEditor && OnProductPurchasedEvent != null) {
				OnProductPurchasedEvent (productID, true, string.Empty, false);
			}
		}

		/// <summary>
		/// Searches the Android inventory by SKU. When nothing matches, it returns an IAPProduct
		/// with every field at its default rather than null.
		/// </summary>
		public IAPProduct GetProductDetails(string produceID){
			GoogleProductTemplate foundProduct = null;
			foreach (GoogleProductTemplate product in AndroidInAppPurchaseManager.Client.Inventory.Products) {
				if (product.SKU.Equals (produceID)) {
					foundProduct = product;
					break;
				}
			}

			IAPProduct details = new IAPProduct ();
			if (foundProduct != null) {
				details.productId = produceID;
				details.title = foundProduct.Title;
				details.description = foundProduct.Description;
				details.price = foundProduct.Price;
				details.localizedPrice = foundProduct.LocalizedPrice;
				details.currencyCode = foundProduct.PriceCurrencyCode;
			}
			return details;
		}

		public void RestoreNonConsumableItems(){
			Singleton<PaymentManager>.Instance.RestorePurchases ();
		}

		private void OnBillingConnected(BillingResult result){
			// Each setup handler unsubscribes itself first, so it runs once per InitIAP call.
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

			if (result.IsSuccess) {
				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveAndroidProductsFinised;
				AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
			}
		}

		private void OnRetrieveAndroidProductsFinised(BillingResult result){
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveAndroidProductsFinised;

			if (result.IsSuccess) {
				m_isInit = true;
				if (OnIAPInitializedEvent != null) {
					OnIAPInitializedEvent ();
				}

				// Each purchase already held in the inventory is reported by SKU, with one call
				// per purchase.
				for (int i = 0; i < AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count; i++) {
					if (OnAndroidInventoryLoadedEvent != null) {
						OnAndroidInventoryLoadedEvent (AndroidInAppPurchaseManager.Client.Inventory.Purchases [i].SKU);
					}
				}
			}
		}

		private void OnStoreKitInitCompleteHandler(SA.Common.Models.Result result){
			PaymentManager.OnStoreKitInitComplete -= OnStoreKitInitCompleteHandler;

			if (result.IsSucceeded) {
				m_isInit = true;
				if (OnIAPInitializedEvent != null) {
					OnIAPInitializedEvent ();
				}
			} else {
				Debug.Log ("Init Failed:" + result.Error.Code + " / " + result.Error.Message);
			}
		}

		private void OnAndroidProductPurchased(BillingResult result){
			// Consumable status comes only from pendingConsumables. A successful consumable is
			// consumed, so it can be bought again, and is removed from the list, while a failed
			// one stays listed.
			bool isConsumable = pendingConsumables.Contains (result.Purchase.SKU);
			if (result.IsSuccess && isConsumable) {
				AndroidInAppPurchaseManager.Client.Consume (result.Purchase.SKU);
				pendingConsumables.Remove (result.Purchase.SKU);
			}

			if (OnProductPurchasedEvent != null) {
				OnProductPurchasedEvent (result.Purchase.SKU, result.IsSuccess, result.Message, isConsumable);
			}
		}

		private static void OnAndroidProductConsumed(BillingResult result){
			Debug.Log ("OnAndroidProductConsumed " + result.Purchase.SKU);
		}

		private void OnAppleTransactionComplete(PurchaseResult response){
			IOSNativeUtility.HidePreloader ();

			IAPProduct product = GetProductDetails (response.ProductIdentifier);

			// Purchased and Restored both count as success. Deferred only logs and sends no event,
			// so listeners hear nothing until a later transaction.
			switch (response.State) {
			case PurchaseState.Purchased:
			case PurchaseState.Restored:
				if (OnProductPurchasedEvent != null) {
					OnProductPurchasedEvent (response.ProductIdentifier, true, string.Empty, product.isConsumable);
				}
				break;
			case PurchaseState.Deferred:
				Debug.Log ("Purchase Deffered.");
				break;
			case PurchaseState.Failed:
				if (OnProductPurchasedEvent != null) {
					OnProductPurchasedEvent (response.ProductIdentifier, false, response.Error.Message, product.isConsumable);
				}
				break;
			}
		}
	}
}
