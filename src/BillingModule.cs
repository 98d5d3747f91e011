/*
 * Handles in-app purchases. It asks the native store for a fixed set of product identifiers and
 * keeps the product list it gets back. On each successful purchase it saves the transaction in
 * PlayerPrefs, grants the reward encoded in the product's description, shows a reward panel and
 * logs the sale through FacebookModule. Start subscribes to StorePlugin's static events and then
 * calls Read, so earlier purchases are reloaded after a restart. The static ms_Buying flag is set
 * by the purchase panel before buying and cleared here on success, failure or cancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class BillingModule : GlobalModuleBase<BillingModule> 
{
	/// <summary>
	/// Parser for a product description; OnPurchaseOK reads its fields 1, 2 and 3 as reward type,
	/// sub ID and amount, each defaulting to 0.
	/// </summary>
	private static TextArray ms_TextArray = new TextArray(";", null);
	public StoreKitProduct[] m_IAPGoodList = null;
	public List<StoreKitTransaction> m_PurchaseGoodList = new List<StoreKitTransaction>();
	/// <summary>
	/// Blocks a second purchase while one is pending; both result handlers clear it.
	/// </summary>
	public static bool ms_Buying = false;
	
	public override void Start()
	{
		base.Start();
		StorePlugin.productListReceived += OnListReceived;
		StorePlugin.purchaseSuccessful += OnPurchaseOK;
		StorePlugin.purchaseFailed += OnPurchaseFail;
		// Cancellation uses the failure handler, since both only need to clear ms_Buying.
		StorePlugin.purchaseCancelled += OnPurchaseFail;
		Read();
	}
	
	public void RequestGoodList()
	{
		// Builds twenty identifiers numbered from 01: i=0 gives sg_managed_good_01 and i=19 gives
		// sg_managed_good_20.
		string[] list = new string[20];
		for(int i=0; i<list.Length; i++){
			list[i] = string.Format("sg_managed_good_{0:00}", i+1);
		}
		StoreBinding.requestProductData(list, list.Length);
	}
	
	public void Cheat_Purchase(int id)
	{
		// Buys one product directly by number and skips the ms_Buying check; id 5 formats to
		// sg_managed_good_05.
		StoreBinding.purchaseProduct(string.Format("sg_managed_good_{0:00}", id));
	}
	
	void OnListReceived(StoreKitProduct[] list)
	{
		if( list == null )
			return;
		foreach (var product in list) {
			Debug.Log( string.Format("{0} {1} {2} {3}",
				product.localizedTitle,
				product.price,
				product.productIdentifier,
				product.priceLocale ) );
		}
		// A later list replaces an earlier one; the purchase panel's page 2 waits until this is
		// non-null.
		m_IAPGoodList = list;
	}
	
	void OnPurchaseOK(StoreKitTransaction good)
	{
		Debug.Log(string.Format("buy OK {0};{1};{2}", good.productIdentifier, good.transactionIdentifier, good.transactionReceipt));
		ms_Buying = false;
		m_PurchaseGoodList.Add(good);
		//紀錄購買記錄
		PlayerPrefs.SetInt("PurchaseGoodCount", m_PurchaseGoodList.Count);
		// Keys end in the list index, so the third purchase writes transactionReceipt_2; these
		// match the keys Read walks from 0 to PurchaseGoodCount-1.
		int index = m_PurchaseGoodList.Count-1;
		PlayerPrefs.SetString("transactionDate_"+index.ToString(), good.transactionDate);
		PlayerPrefs.SetString("transactionIdentifier_"+index.ToString(), good.transactionIdentifier);
		PlayerPrefs.SetString("transactionReceipt_"+index.ToString(), good.transactionReceipt);
		PlayerPrefs.SetString("productIdentifier_"+index.ToString(), good.productIdentifier);
		PlayerPrefs.SetString("originalJson_"+index.ToString(), good.originalJson);
		PlayerPrefs.Save();
		//轉成遊戲內獎勵
		StoreKitProduct productData = null;
		foreach(var product in m_IAPGoodList){
			if(product.productIdentifier != good.productIdentifier) continue;
			productData = product;
			break;
		}
		if(productData != null){
			ms_TextArray.SetText(productData.localizedDescription);
			int rewardType = ms_TextArray.GetInt(1, 0, 0);
			int subID = ms_TextArray.GetInt(2, 0, 0);
			int amount = ms_TextArray.GetInt(3, 0, 0);
			GlobalModuleBase<ItemModule>.Instance.AddGood(rewardType, subID, amount);
			//Show
			UIPanel panel = UITool.LoadPanel("Panel_RewardDetail");
			if(panel != null){
				Panel_RewardDetail detail = panel.GetComponent<Panel_RewardDetail>();
				if(detail != null){
					detail.SetInAppPurchase(true);
					detail.AddReward((ItemModule.RewardType)rewardType, subID, amount);
				}
			}
			FacebookModule module = GlobalModuleBase<FacebookModule>.Instance;
			// Keeps only the digit characters of the price string.
			string sCleanCurrency = System.Text.RegularExpressions.Regex.Replace(productData.price, @"[\D-]", string.Empty);
			// Uses priceLocale when it is non-empty, otherwise the non-digit characters of the
			// price string, as the currency label.
			string sCramPriceLocale = productData.priceLocale.Length > 0 ? productData.priceLocale : System.Text.RegularExpressions.Regex.Replace(productData.price, @"[\d-]", string.Empty);
			float fCleanCurrency = 0.0f;
			// An empty or unparsable digit string logs an amount of 0.
			if(!float.TryParse(sCleanCurrency, out fCleanCurrency))
				fCleanCurrency = 0;
			module.SendPurchaseEvent(fCleanCurrency, sCramPriceLocale, rewardType, subID, amount);
		}
	}
	
	void OnPurchaseFail(string s)
	{
		ms_Buying = false;
	}
	
	#region 存讀檔用

    public override void Write()
    {
		base.Write();
    }
	
	private void Read()
	{
		// Rebuilds the list from the keys OnPurchaseOK wrote; if no count is stored it reads as 0
		// and the list stays empty.
		int count = PlayerPrefs.GetInt("PurchaseGoodCount", 0);
		m_PurchaseGoodList.Clear();
		for(int i=0; i<count; i++){
			StoreKitTransaction trans = new StoreKitTransaction();
			trans.transactionDate = PlayerPrefs.GetString("transactionDate_"+i.ToString());
			trans.transactionIdentifier = PlayerPrefs.GetString("transactionIdentifier_"+i.ToString());
			trans.transactionReceipt = PlayerPrefs.GetString("transactionReceipt_"+i.ToString());
			trans.productIdentifier = PlayerPrefs.GetString("productIdentifier_"+i.ToString());
			trans.originalJson = PlayerPrefs.GetString("originalJson_"+i.ToString());
			m_PurchaseGoodList.Add(trans);
		}
	}
	#endregion
}
