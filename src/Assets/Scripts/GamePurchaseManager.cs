/*
 * Registers six consumable diamond packs with Unity IAP in Awake and buys through the store
 * controller that arrives in OnInitialized. BuyConsumable keeps one pending callback;
 * ProcessPurchase takes and clears it before calling it, and OnPurchaseFailed drops it. Buying
 * before initialization finishes only logs.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class GamePurchaseManager : MonoBehaviour, IStoreListener
{
    // 다이아 팩 6종
    public static string m_Con_ProductID_0 = "dia_pack_0";
    public static string m_Con_ProductID_1 = "dia_pack_1";
    public static string m_Con_ProductID_2 = "dia_pack_2";
    public static string m_Con_ProductID_3 = "dia_pack_3";
    public static string m_Con_ProductID_4 = "dia_pack_4";
    public static string m_Con_ProductID_5 = "dia_pack_5";

    private IStoreController storeController;
    private Action<Product> onPurchased;

    void Awake()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(m_Con_ProductID_0, ProductType.Consumable);
        builder.AddProduct(m_Con_ProductID_1, ProductType.Consumable);
        builder.AddProduct(m_Con_ProductID_2, ProductType.Consumable);
        builder.AddProduct(m_Con_ProductID_3, ProductType.Consumable);
        builder.AddProduct(m_Con_ProductID_4, ProductType.Consumable);
        builder.AddProduct(m_Con_ProductID_5, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(string productId, Action<Product> onPurchased)
    {
        if (storeController == null)
        {
            Debug.Log("BuyConsumable: store not initialized");
            return;
        }

        // Only one callback is held, so starting a second purchase before the first finishes
        // replaces the first one's callback.
        this.onPurchased = onPurchased;
        storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("store initialize failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The callback is cleared before the call so it cannot run twice; a purchase that arrives
        // with no pending callback is still returned as Complete.
        Action<Product> callback = onPurchased;
        onPurchased = null;
        if (callback != null)
        {
            callback(args.purchasedProduct);
        }
        // Complete tells Unity IAP the consumable is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        onPurchased = null;
        Debug.Log("purchase failed: " + product.definition.id + " " + failureReason);
    }
}
