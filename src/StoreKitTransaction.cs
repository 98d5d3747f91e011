/*
 * Holds one purchase, either deserialized from the plugin's JSON or rebuilt from PlayerPrefs;
 * TransactionDate reads the stored date string as Unix milliseconds.
 */
using System;

using UnityEngine;

public class StoreKitTransaction
{
	public string transactionDate;
	public string transactionIdentifier;
	public string transactionReceipt;
	public string productIdentifier;
	public string originalJson;
	
	public DateTime TransactionDate
	{
		get
		{
			return UITool.UnixTimeMilliToDateTime(long.Parse(transactionDate));
	
		}
	}
}
