using System.Collections.Generic;
using UnityEngine;
using IAP;

/// <summary>
/// Persistent singleton that turns IAPManager events into game rewards. It subscribes in OnEnable
/// and unsubscribes in OnDisable.
/// </summary>
public class IAPController : MonoBehaviour {

	private static IAPController _controller;

	public static IAPController SharedInstance {
		get {
			return _controller;
		}
	}

	public bool IsIAPInitialized{
		get{
			return IAP.IAPManager.SharedInstance.IsInAppInitialized ();
		}
	}

	private void Awake(){
		if (_controller == null) {
			_controller = this;
			DontDestroyOnLoad (this.gameObject);
		} else {
			DestroyImmediate (this.gameObject);
		}
	}

	private void OnEnable(){
		IAPManager.SharedInstance.OnIAPInitializedEvent += OnIAPInitSuccess;
		IAPManager.SharedInstance.OnAndroidInventoryLoadedEvent += OnAndroidInventoryLoadedSuccess;
		IAPManager.SharedInstance.OnProductPurchasedEvent += OnProductPurchased;
	}

	private void Start(){
		// InitIAP returns without connecting if the Android SKU list or the secret key is empty.
		IAPManager.SharedInstance.InitIAP (StarterPack.Configuration.SharedInstance.IosProductID, StarterPack.Configuration.SharedInstance.AndroidSKU, StarterPack.Configuration.SharedInstance.AndroidSecretKey);
	}

	private void OnDisable(){		
		IAPManager.SharedInstance.OnIAPInitializedEvent -= OnIAPInitSuccess;
		IAPManager.SharedInstance.OnAndroidInventoryLoadedEvent -= OnAndroidInventoryLoadedSuccess;
		IAPManager.SharedInstance.OnProductPurchasedEvent -= OnProductPurchased;
	}

	#region Public methods
	/// <summary>
	/// Product indices everywhere refer to this Android SKU list. Index 0 is the product that
	/// AwardIAP treats as remove-ads.
	/// </summary>
	public List<string> GetAllProductIDs(){
		return StarterPack.Configuration.SharedInstance.AndroidSKU;
	}

	/// <summary>
	/// An index outside the SKU list throws ArgumentOutOfRangeException.
	/// </summary>
	public string GetProductID(int index){
		return StarterPack.Configuration.SharedInstance.AndroidSKU [index];
	}

	public IAPProduct GetProductDetails(int index){
		return GetProductDetails(GetProductID(index));
	}

	public IAPProduct GetProductDetails(string productID){
		return IAPManager.SharedInstance.GetProductDetails (productID);
	}

	public void PurchaseConsumableProduct(int index){
		PurchaseConsumableProduct(GetProductID(index));
	}

	public void PurchaseConsumableProduct(string productID){
		IAPManager.SharedInstance.PurchaseConsumableItem (productID);
	}

	public void PurchaseNonConsumableProduct(int index){
		PurchaseNonConsumableProduct(GetProductID(index));
	}

	public void PurchaseNonConsumableProduct(string productID){
		IAPManager.SharedInstance.PurchaseNonConsumableItem (productID);
	}

	public void RestorePurchases(){
		IAPManager.SharedInstance.RestoreNonConsumableItems ();
	}
	#endregion Public methods




	#region Event Recievers
	// When IAP Manager initializes sucessfully...
	private void OnIAPInitSuccess(){
		Debug.Log ("STARTER PACK: In App Purchase Manger Initialized!!!");
	}

	// When something was found in the Android Inventory after successful initialziation of IAP Manager...
	private void OnAndroidInventoryLoadedSuccess(string productID){
		// Can be useful when restore purchase happens and this callback fires only for Android...
		// For IOS, it would be a bit difficult to directly get access to past purchased products as the only way to purchase restore happens is through a process called 'Receipt Validation',
		// which is a server to server communication. But, we can store particular flag in IOS which means restore purchase happens.
		// i.e. IOS has NO permanent storage for non consumable items like in Android's Inventory.

		AwardIAP (productID);
	}

	// When product has been purchased...
	private void OnProductPurchased(string productID, bool result, string errorMessage, bool isConsumable){
		if (result) {
			// Success -> Award IAP
			AwardIAP(productID);
		} else {
			// Fail-> Log the error
			Debug.Log("STARTER PACK: InApp Purchase Failed. Reason = " + errorMessage);
		}
	}

	#region Private Methods
	// Unlock the item here...
	private void AwardIAP(string purchasedProduct){
		Debug.Log("STARTER PACK: Award user against purchased item.");

		List<string> allProductsIDs = GetAllProductIDs ();

		// If user purchased  'Remove Ads', disable all ads...
		if(purchasedProduct.Equals(allProductsIDs[0])){
			AdsManager.SharedInstance.DisableAllAds ();
		}

		// Unlock each hero sold for this product (primary value for IAP heroes, secondary for Both)...
		UserHeroMetadata hero;
		for (int i = 0; (hero = UserHeroController.SharedInstance.GetUserUnlockMeta (i)) != null; i++) {
			int product = hero.unlockCriteria == HeroUnlockCriteria.IAP ? hero.primaryUnlockValue : hero.secondaryUnlockValue;
			if ((hero.unlockCriteria == HeroUnlockCriteria.IAP || hero.unlockCriteria == HeroUnlockCriteria.Both) && purchasedProduct.Equals (allProductsIDs [product])) {
				UserHeroController.SharedInstance.OnUserHeroUnlockedSuccessfully (i);
			}
		}
	}
	#endregion Private Methods
	#endregion Event Recievers
}

/// <summary>
/// Plain data holder. Fields keep their defaults (null, 0, false) when the product is not found in
/// the Android inventory.
/// </summary>
[System.Serializable]
public class IAPProduct {
	public string productId;
	public string title;
	public string description;
	public float price;
	public string localizedPrice;
	public string currencyCode;
	public bool isConsumable;
}
