/*
 * Runs the Android in-app purchase flow and credits coin packs. Once a player is authorized, it
 * subscribes to the billing manager's events and loads the store. A successful setup requests
 * product details, and that result consumes any owned consumables, but only while
 * SavedData.syncedPurchase is still false. A purchased coin SKU is then consumed, and the consume
 * callback adds the coins and records the product, so coins are granted on consumption rather than
 * on purchase. _isProcessing blocks a second Buy until a purchase or consume callback clears it.
 */
using UnityEngine;

public class IAPManager : NB_Singleton<IAPManager>
{
	/// <summary>
	/// _isProcessing is set by Buy and cleared by the purchase, consume and editor-buy paths;
	/// _initializeIAP turns true after a successful billing setup and keeps later authorizations
	/// from loading the store again.
	/// </summary>
	private bool _isProcessing, _initializeIAP;

	private void Start()
	{
		GameSparksController.ActionAuthorizedPlayer += OnAuthorizedPlayer;
	}

	private void OnDestroy()
	{
		GameSparksController.ActionAuthorizedPlayer -= OnAuthorizedPlayer;
		AndroidInAppPurchaseManager.ActionProductPurchased -= GG_OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= GG_OnProductConsumed;
	}

	private void OnAuthorizedPlayer(GSResult result, string userid)
	{
		InitializeIAPEvents();
	}

	void InitializeIAPEvents()
	{
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += GG_OnBillingSetupFinished;
		AndroidInAppPurchaseManager.ActionProductPurchased += GG_OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += GG_OnProductConsumed;

		// The subscriptions come first so that a setup-finished event raised by LoadStore reaches
		// GG_OnBillingSetupFinished.
		if (!_initializeIAP)
			AndroidInAppPurchaseManager.Instance.LoadStore();

	}

	internal void Buy(string androidSKU, string iosSKU)
	{
		if (_isProcessing)
			return;
		_isProcessing = true;
		AndroidInAppPurchaseManager.Instance.Purchase(androidSKU);
	}

	void GG_OnBillingSetupFinished(BillingResult result)
	{
		// The handler unsubscribes itself, so it runs once per subscription; after a failed setup
		// _initializeIAP stays false, and the next authorization calls LoadStore again.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= GG_OnBillingSetupFinished;
		if (result.isSuccess)
		{
			_initializeIAP = true;
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += GG_OnRetrieveProductsFinised;
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
		}

		GG_ShowLogPopup(result);
	}

	void GG_OnRetrieveProductsFinised(BillingResult result)
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= GG_OnRetrieveProductsFinised;
		if (result.isSuccess)
		{
			if (SavedData.syncedPurchase == false)
			{
				foreach (var product in AndroidInAppPurchaseManager.Instance.Inventory.Products)
				{
					// Only owned consumables are consumed here; each Consume later reaches
					// GG_OnProductConsumed, which credits the coins.
					if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(product.SKU) &&
						product.ProductType == AN_ProductType.CONSUMABLE)
						AndroidInAppPurchaseManager.Instance.Consume(product.SKU);
				}

				// This is set even when nothing was consumed, so the sweep runs once per saved
				// state.
				SavedData.syncedPurchase = true;
			}
		}
		GG_ShowLogPopup(result);
	}

	void GG_OnProductPurchased(BillingResult result)
	{
		if (result.isSuccess)
		{
			switch (result.purchase.SKU)
			{
				case "iap_coin_1000":
				case "iap_coin_2000":
				case "iap_coin_4000":
					// Coin SKUs are not credited here; the grant happens in GG_OnProductConsumed.
					// Any other SKU is only written to the purchase history.
					AndroidInAppPurchaseManager.Instance.Consume(result.purchase.SKU);
					break;
				default: ; break;
			}

			GameSparksController.SavePurchaseHistory(result.purchase.SKU, (response) => { });
		}
		// This is cleared on failure too, so a failed purchase does not block later Buy calls.
		_isProcessing = false;
		GG_ShowLogPopup(result);
	}

	void GG_OnProductConsumed(BillingResult result)
	{
		if (result.isSuccess)
		{
			switch (result.purchase.SKU)
			{
				// For example, a consumed iap_coin_2000 adds 1700 coins and records the SKU
				// through SavedData.AddConsumableProduct.
				case "iap_coin_1000":
					AddCoinNumber(800);
					SavedData.AddConsumableProduct(result.purchase.SKU);
					break;
				case "iap_coin_2000":
					AddCoinNumber(1700);
					SavedData.AddConsumableProduct(result.purchase.SKU);
					break;
				case "iap_coin_4000":
					AddCoinNumber(3400);
					SavedData.AddConsumableProduct(result.purchase.SKU);
					break;
				default: ; break;
			}
		}

		_isProcessing = false;
		GG_ShowLogPopup(result);
	}

	void GG_ShowLogPopup(BillingResult result)
	{
	}

	internal void IOS_RestorePurchase()
	{
		IOSInAppPurchaseManager.Instance.RestorePurchases();
	}

	/// <summary>
	/// This grants the same coin amounts as GG_OnProductConsumed without going through the billing
	/// manager, then writes the purchase history and clears _isProcessing.
	/// </summary>
	public void Editor_BuyProduct(string productId)
	{
		switch (productId)
		{
			case "iap_coin_1000":
				AddCoinNumber(800);
				SavedData.AddConsumableProduct(productId);
				break;
			case "iap_coin_2000":
				AddCoinNumber(1700);
				SavedData.AddConsumableProduct(productId);
				break;
			case "iap_coin_4000":
				AddCoinNumber(3400);
				SavedData.AddConsumableProduct(productId);
				break;
			default: ; break;
		}

		GameSparksController.SavePurchaseHistory(productId, (response) => { });
		_isProcessing = false;
	}

	private void AddCoinNumber(int coin)
	{
		// Coins are credited only while a ShopManager instance exists.
		if (ShopManager.Instance != null)
		{
			ShopManager.Instance.AddCoinNumber(coin);		
		}		
	}
}
