/*
 * Singleton that joins the server's shop products with the app store's product list. Init loads
 * the shop products. RegisterProducts must run before the no-ads methods, because they read
 * m_products. Store product ids are matched back to shop products by clientID.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Utils;
using Kanga;
using Kanga.Market;
using KangaObjects;

public class ProductManager : MonoSingleton<ProductManager>
{
    public enum PurchaseResult
    {
        SUCCESS,
        FAILED,
        CANCELLED
    }

    private Products m_products;
    private List<Product> m_shopProducts;

    protected override void Init()
    {
        base.Init();
        m_shopProducts = Server.Instance.GetObjects<Product>();
    }

    public void RegisterProducts(Products products)
    {
        m_products = products;
        MarketEvents.SendProductsFetched();
    }

    public List<Product> GetAllShopProducts(string category)
    {
        return m_shopProducts.FindAll(p => p.category == category);
    }

    public bool HasPurchasedNoAds()
    {
        return AppStore.IsPurchased(m_products.GetNoAdsProduct());
    }

    public void BuyNoAds(Action<Product, PurchaseResult> callback)
    {
        string productID = m_products.GetNoAdsProduct();
        bool paid = AppStore.Purchase(productID);
        // Purchase gives a bool, so the result is only SUCCESS or FAILED. The product is null when
        // no shop product has that clientID.
        callback(GetProduct(productID), paid ? PurchaseResult.SUCCESS : PurchaseResult.FAILED);
    }

    public void RestorePurchases(Action<Product, PurchaseResult> callback)
    {
        List<string> restored = AppStore.RestorePurchases();
        // When nothing is restored, the callback gets a single FAILED with a null product.
        // Otherwise it gets one SUCCESS for each restored id.
        if (restored.Count == 0)
        {
            callback(null, PurchaseResult.FAILED);
        }

        foreach (string productID in restored)
        {
            callback(GetProduct(productID), PurchaseResult.SUCCESS);
        }
    }

    private Product GetProduct(string clientID)
    {
        return m_shopProducts.Find(p => p.clientID == clientID);
    }
}
