// Stand-in for the Android in-app billing plugin: connects and lists products; every purchase answers not paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AN_ProductType
{
    CONSUMABLE = 0,
    NON_CONSUMABLE = 1,
}

public class GoogleProductTemplate
{
    public string SKU;
    public AN_ProductType ProductType;
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string orderId;
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    internal List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

    public bool IsProductPurchased(string SKU)
    {
        return Purchases.Exists(p => p.SKU == SKU);
    }
}

public class BillingResult
{
    // Google Play billing response codes.
    public const int OK = 0, USER_CANCELED = 1, BILLING_UNAVAILABLE = 3, ITEM_UNAVAILABLE = 4, ITEM_NOT_OWNED = 8;

    public readonly int response;
    public readonly string message;
    public readonly GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess { get { return response == OK; } }
}

public class AndroidInAppPurchaseManager
{
    // Only test code sets this: it makes purchases come back paid.
    internal static bool TestPaid;

    static AndroidInAppPurchaseManager instance;

    bool connected;

    public static AndroidInAppPurchaseManager Instance
    {
        get { return instance ?? (instance = new AndroidInAppPurchaseManager()); }
    }

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    public AndroidInventory Inventory { get; } = new AndroidInventory();

    internal static void Restart()
    {
        instance = null;
        TestPaid = false;
        ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = null;
    }

    // The store's product list, as the plugin's settings hold it (the host or a test fills it).
    public void AddProduct(string SKU, AN_ProductType type = AN_ProductType.CONSUMABLE)
    {
        Inventory.Products.Add(new GoogleProductTemplate { SKU = SKU, ProductType = type });
    }

    public void LoadStore()
    {
        ServiceQueue.Later(() =>
        {
            connected = true;
            Debug.Log("[billing] store connected, " + Inventory.Products.Count + " products");
            ActionBillingSetupFinished?.Invoke(new BillingResult(BillingResult.OK, "Setup successful."));
        });
    }

    public void RetrieveProducDetails()
    {
        ServiceQueue.Later(() => ActionRetrieveProducsFinished?.Invoke(connected
            ? new BillingResult(BillingResult.OK, "Products listed.")
            : new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Store not connected.")));
    }

    public void Purchase(string SKU)
    {
        ServiceQueue.Later(() =>
        {
            BillingResult result;
            if (!connected)
            {
                result = new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Store not connected.");
            }
            else if (!Inventory.Products.Exists(p => p.SKU == SKU))
            {
                result = new BillingResult(BillingResult.ITEM_UNAVAILABLE, "Unknown product.");
            }
            else if (!TestPaid)
            {
                // An unpaid purchase reports USER_CANCELED, the code Google Play gives when the
                // player backs out of or cancels the purchase dialog.
                result = new BillingResult(BillingResult.USER_CANCELED, "Not paid.");
            }
            else
            {
                // Buying an owned non-consumable again succeeds here and adds a second purchase,
                // whereas Google Play refuses it with ITEM_ALREADY_OWNED (7).
                GooglePurchaseTemplate purchase = new GooglePurchaseTemplate { SKU = SKU, orderId = Guid.NewGuid().ToString() };
                Inventory.Purchases.Add(purchase);
                result = new BillingResult(BillingResult.OK, "Paid.", purchase);
            }
            Debug.Log("[billing] purchase " + SKU + ": " + result.message);
            ActionProductPurchased?.Invoke(result);
        });
    }

    public void Consume(string SKU)
    {
        ServiceQueue.Later(() =>
        {
            GooglePurchaseTemplate purchase = Inventory.Purchases.Find(p => p.SKU == SKU);
            Inventory.Purchases.Remove(purchase);
            ActionProductConsumed?.Invoke(purchase != null
                ? new BillingResult(BillingResult.OK, "Consumed.", purchase)
                : new BillingResult(BillingResult.ITEM_NOT_OWNED, "Not owned.", new GooglePurchaseTemplate { SKU = SKU }));
        });
    }
}
