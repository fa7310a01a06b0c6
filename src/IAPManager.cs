using System;
using UnityEngine;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The game's store over Unity IAP. A completed purchase grants what the game reads: ADS turns
/// ads off, CARS or a car pack opens its cars in the garage, a gold pack adds its gold, a coin
/// pack its money; the other products are only kept by their receipt.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;

    public IStoreController controller;
    IExtensionProvider extensions;

    /// <summary>
    /// Gold of the packs in goldPacks' order, as ShopController lists them.
    /// </summary>
    public int[] countGold = { 100, 250, 550, 1200, 2600 };

    /// <summary>
    /// Single-player money of the packs in coinPacks' order.
    /// </summary>
    public int[] countMoney = { 10000, 25000, 60000, 150000 };

    static readonly string[] goldPacks = { "SMALL", "NORMAL", "MEDIUM", "BIG", "EPIC" };
    static readonly string[] coinPacks = { "NORMAL_SINGL", "MEDIUM_SINGL", "BIG_SINGL", "EPIC_SINGL" };
    static readonly string[] unlocks = { "ADS", "CARS", "MAPS", "SUVs", "TRUCKs", "TRACTORs", "WARs", "START", "ONLINE" };

    void Awake()
    {
        if (instance != null) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in goldPacks)
            builder.AddProduct(id, ProductType.Consumable);
        foreach (string id in coinPacks)
            builder.AddProduct(id, ProductType.Consumable);
        foreach (string id in unlocks)
            builder.AddProduct(id, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP init failed: " + error);
    }

    /// <summary>
    /// The localized price, or an empty text while the store is not ready.
    /// </summary>
    public string GetPriceID(string id)
    {
        if (controller == null || controller.products.WithID(id) == null)
            return string.Empty;
        return controller.products.WithID(id).metadata.localizedPriceString;
    }

    public string GetPrice()
    {
        return GetPriceID("CARS");
    }

    public string GetPriceMaps()
    {
        return GetPriceID("MAPS");
    }

    public void OnPurchaseClicked(string productId)
    {
        if (controller == null)
        {
            Debug.Log("IAP not initialized, " + productId + " not bought");
            return;
        }
        controller.InitiatePurchase(productId);
    }

    /// <summary>
    /// The store gives paid non-consumables back through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        if (extensions == null)
            return;
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("IAP restore: " + result));
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string id = e.purchasedProduct.definition.id;
        if (id == "ADS")
        {
            ObscuredPrefs.SetBool("DisableAds", true);
            if (AdsManager.instance)
                AdsManager.instance.noAds = true;
            if (UI_Garage_controller.instance)
            {
                UI_Garage_controller.instance.btnDisableAds.SetActive(false);
                UI_Garage_controller.instance.buyedAds.SetActive(true);
            }
        }
        // CARS opens every car by the owned flag under its name that the garage reads.
        if (id == "CARS")
            foreach (GameObject car in CarsList.instance.cars)
                ObscuredPrefs.SetBool(car.name, true);
        // The pack keys keep the spelling the garage reads, "TRACKTORsPack" included.
        if (id == "SUVs")
            ObscuredPrefs.SetBool("SUVsPack", true);
        if (id == "TRUCKs")
            ObscuredPrefs.SetBool("TRUCKsPack", true);
        if (id == "TRACTORs")
            ObscuredPrefs.SetBool("TRACKTORsPack", true);
        if (id == "WARs")
            ObscuredPrefs.SetBool("WARsPack", true);
        ObscuredPrefs.Save();

        int pack = Array.IndexOf(goldPacks, id);
        if (pack >= 0)
        {
            PlayerInfo.SetCurrency(Currency.Gold, true, countGold[pack]);
            PlayfabController.instance.SaveDataToPlayfab();
            if (ShopController.instance)
                ShopController.instance.winBuyed.SetActive(true);
        }

        int coins = Array.IndexOf(coinPacks, id);
        if (coins >= 0)
            PlayerInfo.SetCurrency(Currency.MoneySingle, true, countMoney[coins]);

        if (UI_SingleShopController.instance)
            UI_SingleShopController.instance.UpdateStatusCars();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("IAP purchase failed: " + (product != null ? product.definition.id : "?") + " " + reason);
    }
}
