using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's items (premium packs, utilities, card packs, maps), read from GameData/Shop, and their
/// buying: with gold or gems through GameSystem's banks, or through the in-app purchase manager for
/// the premium packs. Kept across scene loads.
/// </summary>
public class ShopSystem : MonoSingleton<ShopSystem>
{
	private const string DATA_PATH = "GameData/Shop/";
	private const string USER_ID_KEY = "IAP_USER_ID";

	private ShopPremiumData[] m_premiumDatas;
	private ShopUtilityData[] m_utilityDatas;
	private ShopCardData[] m_cardDatas;
	private ShopMapData[] m_mapDatas;
	private List<IAP> m_iapList;
	private IAPBase m_iap;

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		m_premiumDatas = load<ShopPremiumData>("premium");
		m_utilityDatas = load<ShopUtilityData>("utility");
		m_cardDatas = load<ShopCardData>("card");
		m_mapDatas = load<ShopMapData>("map");

		m_iapList = new List<IAP>();
		for(int i = 0; i < m_premiumDatas.Length; i++)
		{
			IAP iap = new IAP();
			iap.identifier = m_premiumDatas[i].identifier;
			iap.consumable = m_premiumDatas[i].consumable;
			iap.shopType = ShopType.PREMIUM;
			iap.index = i;
			iap.price = m_premiumDatas[i].price;
			m_iapList.Add(iap);
		}
		initIAP();
	}

	private static T[] load<T>(string _name)
	{
		return Util.readData<T>(Resources.Load<TextAsset>(DATA_PATH + _name).text);
	}

	public ShopPremiumData[] PremiumShopItemDatas
	{
		get { return m_premiumDatas; }
	}

	public ShopUtilityData[] UtilityShopItemDatas
	{
		get { return m_utilityDatas; }
	}

	/// <summary>
	/// The packs sold in the shop; the free introduction pack is given, not sold.
	/// </summary>
	public ShopCardData[] CardShopItemDatas
	{
		get { return Array.FindAll(m_cardDatas, d => d.type != ShopCardType.INTRO_FREE); }
	}

	public IAPBase IAPManager
	{
		get { return m_iap; }
	}

	public ShopCardData getCardDataFromType(ShopCardType _type)
	{
		return Array.Find(m_cardDatas, d => d.type == _type);
	}

	public ShopUtilityData getUtilityDataFromType(GlobalDefination.ShopUtility _type)
	{
		return Array.Find(m_utilityDatas, d => d.type == _type);
	}

	public ShopMapData getMapDataFromType(GlobalDefination.GameMap _type)
	{
		return Array.Find(m_mapDatas, d => d.type == _type);
	}

	/// <summary>
	/// The product's price as the shop shows it; empty for a product it does not sell.
	/// </summary>
	public string getPriceForIAP(ShopType _type, string _identifier)
	{
		IAP iap = m_iapList.Find(i => i.shopType == _type && i.identifier == _identifier);
		return iap != null ? iap.price : string.Empty;
	}

	/// <summary>
	/// Pays with gold or gems; when the bank is short, nothing is taken and its buy popup opens.
	/// </summary>
	public bool payPrice(PriceStruct _price)
	{
		bool isGem = _price.type == GlobalDefination.MissionRewardType.GEM;
		if(isGem ? GameSystem.BuyItemWithGameGem(_price.amount, true) : GameSystem.BuyItemWithGameGold(_price.amount, true))
			return true;
		PopupSystem.Instance.OpenPop(isGem ? PopupSystem.PopupWindowType.BUY_GEM : PopupSystem.PopupWindowType.BUY_COIN, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
		return false;
	}

	/// <summary>
	/// Sets up the store for this platform's purchase manager with the premium packs.
	/// </summary>
	public void initIAP()
	{
#if UNITY_ANDROID
		m_iap = new IAPAndroid();
#endif
		if(m_iap != null)
			m_iap.init(getUserId(), m_iapList, onIAPInitialized);
	}

	private void onIAPInitialized(IAPCode _code, string _message)
	{
		if(_code != IAPCode.INITIALIZATION_SUCCESS)
			Debug.LogWarning("IAP: " + _code + " " + _message);
	}

	// The id that the purchase contents name the player by, made once.
	private static string getUserId()
	{
		string id = PlayerPrefs.GetString(USER_ID_KEY, string.Empty);
		if(id == string.Empty)
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(USER_ID_KEY, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	/// <summary>
	/// Buys a premium pack; touches are held off until the store answers.
	/// </summary>
	public void purchaseIAP(string _identifier)
	{
		GameSystem.Instance.ShowUIBlockProcessingLayer(true);
		m_iap.purchase(_identifier, onPurchased);
	}

	private void onPurchased(IAPCode _code, string _error, IAPVerifiedProduct _product)
	{
		GameSystem.Instance.ShowUIBlockProcessingLayer(false);
		if(_code == IAPCode.PURCHASE_SUCCESS)
			givePremium(_product.productId);
		else
			Debug.LogWarning("IAP: purchase failed: " + _error);
	}

	/// <summary>
	/// Gives again what the store holds receipts for.
	/// </summary>
	public void startRestoreProcess()
	{
		m_iap.restore(onRestored);
	}

	private void onRestored(IAPCode _code, List<IAPVerifiedProduct> _products)
	{
		Debug.Log("IAP: " + _code + ", " + _products.Count + " restored");
		foreach(IAPVerifiedProduct product in _products)
			givePremium(product.productId);
	}

	private void givePremium(string _identifier)
	{
		ShopPremiumData data = Array.Find(m_premiumDatas, d => d.identifier == _identifier);
		if(data.reward.type == GlobalDefination.MissionRewardType.GEM)
			GameSystem.AddGemToGemBank(data.reward.amount, true);
		else
			GameSystem.AddGoldToGoldBank(data.reward.amount, true);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);
	}

	/// <summary>
	/// Buys a card pack with the bank and shows its cards, drawn with the pack's ranges of actives and
	/// of grade A and B cards; null, with nothing drawn, when the bank is short. The buyer keeps them.
	/// </summary>
	public CardData[] buyCardPack(ShopCardData _data)
	{
		if(!payPrice(_data.price))
			return null;
		CardData[] cards = MonoSingleton<CardSystem>.Instance.buyCards(_data.total_card, UnityEngine.Random.Range(_data.min_active, _data.max_active + 1),
			UnityEngine.Random.Range(_data.min_A, _data.max_A + 1), UnityEngine.Random.Range(_data.min_B, _data.max_B + 1));
		UnlockCards pop = Singleton<UnlockSystem>.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_INGAME_CARD, GlobalDefination.PopInsertType.IMMEDIATE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockCards;
		pop.setCards(cards, false);
		pop.setButtonText(Language.Get("UI_DONE"));
		pop.setText(Language.Get("POP_MSG_CARD_RECEIVE"));
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);
		return cards;
	}

	private ShopWeaponData[] m_weaponDatas;

	/// <summary>
	/// The weapons (the rank that unlocks each, and its prices), read on first use.
	/// </summary>
	public ShopWeaponData[] WeaponShopItemDatas
	{
		get
		{
			if(m_weaponDatas == null)
				m_weaponDatas = load<ShopWeaponData>("weapon");
			return m_weaponDatas;
		}
	}
}
