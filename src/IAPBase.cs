using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app purchase manager over Unity IAP: registers the shop's products, buys and restores them.
/// A platform subclass configures its store and reads its receipts; the contents for the game's server
/// to verify are encrypted with ISec. Every callback is answered once.
/// </summary>
public abstract class IAPBase : IStoreListener
{
	protected ISec m_isec;
	protected Action<IAPCode, string> m_initCallback;
	protected Action<IAPCode, string, IAPVerifiedProduct> m_purchaseCallback;
	protected string m_purchasingId;
	protected IStoreController m_controller;
	protected string m_userId;

	public IAPBase()
	{
		m_isec = new ISec(EvmevanUtils.get64(IAPSetting.RKey));
		m_purchasingId = string.Empty;
	}

	public bool IsInitialized
	{
		get { return m_controller != null; }
	}

	/// <summary>
	/// The encrypted contents of the last purchase or restore, for the game's server to verify.
	/// </summary>
	public byte[] LastVerifyContents { get; private set; }

	public void init(string _userId, List<IAP> _items, Action<IAPCode, string> _callback)
	{
		m_userId = _userId;
		m_initCallback = _callback;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach(IAP item in _items)
		{
			builder.AddProduct(item.identifier, item.consumable ? ProductType.Consumable : ProductType.NonConsumable);
		}
		// A store that can't be configured has answered the callback already.
		if(configureBuilder(builder))
		{
			UnityPurchasing.Initialize(this, builder);
		}
	}

	public abstract bool configureBuilder(ConfigurationBuilder builder);

	protected abstract void sendPurchaseCallback(IAPCode _result, Product _purchasedItem);

	protected abstract bool getVerifiedProductFromId(string _productId, out IAPVerifiedProduct _product);

	protected abstract byte[] getVerifyContents(List<Product> _products, bool isRestore, bool isPurchase);

	protected abstract byte[] getVerifyContent(Product _products, bool isRestore, bool isPurchase);

	public void purchase(string _productId, Action<IAPCode, string, IAPVerifiedProduct> _callback)
	{
		IAPCode refusal = IAPCode.PURCHASE_SUCCESS;
		Product product = null;
		if(m_controller == null)
			refusal = IAPCode.INITIALIZATION_INCOMPLETE;
		else if(m_purchasingId != string.Empty)
			refusal = IAPCode.PURCHASE_IN_PROGRESS;
		else if((product = m_controller.products.WithID(_productId)) == null)
			refusal = IAPCode.PRODUCT_UNAVAILABLE;

		if(refusal != IAPCode.PURCHASE_SUCCESS)
		{
			_callback(refusal, refusal.ToString(), IAPVerifiedProduct.EmptyProduct);
			return;
		}
		m_purchasingId = _productId;
		m_purchaseCallback = _callback;
		m_controller.InitiatePurchase(product);
	}

	/// <summary>
	/// Finds the products that the store holds receipts for; their contents go to LastVerifyContents,
	/// and each is then finished with the store.
	/// </summary>
	public void restore(Action<IAPCode, List<IAPVerifiedProduct>> _callback)
	{
		List<IAPVerifiedProduct> restored = new List<IAPVerifiedProduct>();
		if(m_controller == null)
		{
			_callback(IAPCode.INITIALIZATION_INCOMPLETE, restored);
			return;
		}
		List<Product> owned = new List<Product>();
		foreach(Product product in m_controller.products.all)
		{
			IAPVerifiedProduct verified;
			if(getVerifiedProductFromId(product.definition.storeSpecificId, out verified))
			{
				owned.Add(product);
				restored.Add(verified);
			}
		}
		if(owned.Count > 0)
		{
			LastVerifyContents = getVerifyContents(owned, true, false);
			foreach(Product product in owned)
			{
				m_controller.ConfirmPendingPurchase(product);
			}
		}
		_callback(owned.Count > 0 ? IAPCode.RESTORE_SUCCESS : IAPCode.RESTORE_NOTHING, restored);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_controller = controller;
		answerInit(IAPCode.INITIALIZATION_SUCCESS, string.Empty);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		answerInit(IAPCode.INITIALIZATION_FAIL, error.ToString());
	}

	private void answerInit(IAPCode _code, string _message)
	{
		if(m_initCallback != null)
			m_initCallback(_code, _message);
		m_initCallback = null;
	}

	/// <summary>
	/// A purchase that was not asked for here (one left unfinished by an earlier run) stays pending
	/// for a restore.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product product = e.purchasedProduct;
		if(m_purchaseCallback == null || product.definition.id != m_purchasingId)
			return PurchaseProcessingResult.Pending;

		LastVerifyContents = getVerifyContent(product, false, true);
		sendPurchaseCallback(IAPCode.PURCHASE_SUCCESS, product);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		if(m_purchaseCallback == null)
			return;
		if(IAPSetting.isLogging)
			Debug.Log("IAP: " + m_purchasingId + " failed: " + reason);
		sendPurchaseCallback(IAPCode.PURCHASE_FAIL, product);
	}
}
