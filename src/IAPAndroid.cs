using System.Collections.Generic;
#if IAP_MANAGER_USE_ANDROID || UNITY_ANDROID
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Purchasing;

/// <summary>
/// IAPManager - Android
/// </summary>
public class IAPAndroid : IAPBase
{
    public IAPAndroid() : base() { }

    // 초기화
    public override bool configureBuilder(ConfigurationBuilder builder)
    {
        string gpublickey;
        m_isec.TryDecryptS(IAPSetting.GPublicKey, out gpublickey);
        if (string.IsNullOrEmpty(gpublickey))
        {
            m_initCallback(IAPCode.INITIALIZATION_INCOMPLETE, "GPlay Key is EMPTY!");
            m_initCallback = null;
            return false;
        }

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(gpublickey);

        return true;
    }

    override protected void sendPurchaseCallback(IAPCode _result, UnityEngine.Purchasing.Product _purchasedItem)
    {
        if(_result == IAPCode.PURCHASE_SUCCESS)
        {
            GooglePurchaseReceipt purchaseReceipt = JsonConvert.DeserializeObject<GooglePurchaseReceipt>(_purchasedItem.receipt);
            GooglePurchaseReceiptPayload payload = JsonConvert.DeserializeObject<GooglePurchaseReceiptPayload>(purchaseReceipt.Payload);

            IAPVerifiedProduct verifiedProduct = new IAPVerifiedProduct();
            verifiedProduct.productId = _purchasedItem.definition.id;
            verifiedProduct.transactionId = purchaseReceipt.TransactionID;
            verifiedProduct.validationData = payload.toArrayString();

            m_purchaseCallback(_result, string.Empty, verifiedProduct);
        }
        else
        {
            m_purchaseCallback(_result, _result.ToString(), IAPVerifiedProduct.EmptyProduct);
        }

        m_purchasingId = string.Empty;
        m_purchaseCallback = null;
    }

    override protected bool getVerifiedProductFromId(string _productId, out IAPVerifiedProduct _product)
    {
        _product = IAPVerifiedProduct.EmptyProduct;
        var item = m_controller.products.WithStoreSpecificID(_productId);

        if(item.hasReceipt)
        {
            GooglePurchaseReceipt purchaseReceipt = JsonConvert.DeserializeObject<GooglePurchaseReceipt>(item.receipt);
            GooglePurchaseReceiptPayload payload = JsonConvert.DeserializeObject<GooglePurchaseReceiptPayload>(purchaseReceipt.Payload);

            _product = new IAPVerifiedProduct();
            _product.productId = item.definition.id;
            _product.transactionId = purchaseReceipt.TransactionID;
            _product.validationData = payload.toArrayString();

            return true;
        }

        return false;
    }

    // 서버에 전송할 데이터 받아오기
    override protected byte[] getVerifyContents(List<UnityEngine.Purchasing.Product> _products, bool isRestore, bool isPurchase)
    {
        IAPVerifyContents verifyContents = new IAPVerifyContents();
        verifyContents.userid = m_userId;
        verifyContents.os = "googlePlay";
        verifyContents.restore = isRestore;

        verifyContents.contents = new string[_products.Count * 3];

        for(int i = 0; i < _products.Count; ++i)
        {
            verifyContents.contents[i * 3] = _products[i].definition.storeSpecificId;
            
            GooglePurchaseReceipt purchaseReceipt = JsonConvert.DeserializeObject<GooglePurchaseReceipt>(_products[i].receipt);
            GooglePurchaseReceiptPayload payload = JsonConvert.DeserializeObject<GooglePurchaseReceiptPayload>(purchaseReceipt.Payload);

            verifyContents.contents[i * 3 + 1] = payload.json;
            verifyContents.contents[i * 3 + 2] = payload.signature;
        }

        if (IAPSetting.isLogging)
        {
            Debug.Log(JsonUtility.ToJson(verifyContents));
        }

        return m_isec.Encrypt(JsonUtility.ToJson(verifyContents));
    }

    override protected byte[] getVerifyContent(UnityEngine.Purchasing.Product _products, bool isRestore, bool isPurchase)
    {
        IAPVerifyContents verifyContents = new IAPVerifyContents();
        verifyContents.userid = m_userId;
        verifyContents.os = "googlePlay";
        verifyContents.restore = isRestore;

        verifyContents.contents = new string[3];

        verifyContents.contents[0] = _products.definition.storeSpecificId;

        GooglePurchaseReceipt purchaseReceipt = JsonConvert.DeserializeObject<GooglePurchaseReceipt>(_products.receipt);
        GooglePurchaseReceiptPayload payload = JsonConvert.DeserializeObject<GooglePurchaseReceiptPayload>(purchaseReceipt.Payload);

        verifyContents.contents[1] = payload.json;
        verifyContents.contents[2] = payload.signature;

        if (IAPSetting.isLogging)
        {
            Debug.Log(JsonUtility.ToJson(verifyContents));
        }

        return m_isec.Encrypt(JsonUtility.ToJson(verifyContents));
    }
}
#endif
