// Stand-in for the Android native plug-in's Google Play billing: it takes no payment, so purchases fail.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AndroidInAppPurchaseManager
{
    private const string PackageName = "com.example.game";

    private readonly List<string> _products = new List<string>();
    private readonly Dictionary<string, GooglePurchaseTemplate> _owned = new Dictionary<string, GooglePurchaseTemplate>();

    static AndroidInAppPurchaseManager()
    {
        EngineLoop.Restarting += () =>
        {
            Client = new AndroidInAppPurchaseManager();
            ActionBillingSetupFinished = null;
            ActionRetrieveProducsFinished = null;
            ActionProductPurchased = null;
        };
    }

    public static AndroidInAppPurchaseManager Client { get; private set; } = new AndroidInAppPurchaseManager();

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;

    public AndroidInAppPurchaseManager()
    {
        Inventory = new AndroidInventory(this);
    }

    public AndroidInventory Inventory { get; }

    public void AddProduct(GoogleProductTemplate product)
    {
        _products.Add(product.SKU);
    }

    public void Connect()
    {
        // Reports success at once without contacting Google Play and ignores
        // base64EncodedPublicKey. The plug-in instead connects to the billing service and reports
        // that service's result.
        ActionBillingSetupFinished?.Invoke(new BillingResult(0, "Setup successful", null));
    }

    public void RetrieveProducDetails()
    {
        GooglePurchaseTemplate owned = _products.Where(_owned.ContainsKey).Select(sku => _owned[sku]).FirstOrDefault();
        ActionRetrieveProducsFinished?.Invoke(new BillingResult(0, "Inventory loaded", owned));
    }

    public void Purchase(string sku)
    {
        Debug.Log("[Billing] purchase of '" + sku + "' declined: not paid");
        // Gives response 6 with no purchase on every call. The plug-in instead opens the Google
        // Play purchase flow and reports its outcome.
        ActionProductPurchased?.Invoke(new BillingResult(6, "Not paid", null));
    }

    /// <summary>Test only: the account owns this product from now on.</summary>
    public void OwnProductForTest(string sku)
    {
        _owned[sku] = new GooglePurchaseTemplate
        {
            SKU = sku,
            State = GooglePurchaseState.Purchased,
            PackageName = PackageName,
            OriginalJson = "{\"packageName\":\"" + PackageName + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0}"
        };
    }

    public class AndroidInventory
    {
        private readonly AndroidInAppPurchaseManager _owner;

        public AndroidInventory(AndroidInAppPurchaseManager owner)
        {
            _owner = owner;
        }

        public bool IsProductPurchased(string sku) => _owner._owned.ContainsKey(sku);
    }
}

public class BillingResult
{
    public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
    {
        Response = response;
        Message = message;
        Purchase = purchase;
    }

    public bool IsSuccess => Response == 0;
    public int Response { get; }
    public string Message { get; }
    public GooglePurchaseTemplate Purchase { get; }
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public GooglePurchaseState State;
    public string PackageName;
    public string OriginalJson;
}

public enum GooglePurchaseState
{
    Purchased
}

public class GoogleProductTemplate
{
    public string SKU;
}

public class AndroidNativeSettings
{
    public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();

    public string base64EncodedPublicKey;
}
