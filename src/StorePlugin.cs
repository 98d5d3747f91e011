/*
 * Receives result messages from the native store and turns them into static C# events. Start
 * passes this object's name to StoreBinding.initStore so the native side can send its messages
 * here. Each private method matches a message name and raises the event with the same purpose,
 * deserializing JSON for products and transactions. Because the events are static, subscribers
 * such as BillingModule get results whichever instance received them.
 */
using System;

using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Receives the messages of the native store plugin and forwards them as events.
/// </summary>
public class StorePlugin : MonoBehaviour
{
	/// <summary>
	/// This event fires whenever a product purchase has been successfully completed.
	/// </summary>
	public static event Action<StoreKitTransaction> purchaseSuccessful;
	
	/// <summary>
	/// This event fires whenever a list of products is received from the store.
	/// </summary>
	public static event Action<StoreKitProduct[]> productListReceived;

    /// <summary>
	/// When failing to request a list of products from the store, this event fires with 
	/// the error string.
	/// </summary>
	public static event Action<string> productListRequestFailed;

	/// <summary>
	/// When failing to purchase a product, this event fires with the error string.
	/// </summary>
	public static event Action<string> purchaseFailed;

	/// <summary>
	/// When user cancels purchasing a product this event fires with the error string.
	/// </summary>
	public static event Action<string> purchaseCancelled;

	/// <summary>
	/// If receipt validation failed, this event fires with the error message.
	/// </summary>
	public static event Action<string> receiptValidationFailed;

	/// <summary>
	/// This event fires with the raw response of the receipt validation.
	/// </summary>
	public static event Action<string> receiptValidationRawResponseReceived;

	/// <summary>
	/// This event fires when receipt validation is successful. It does not provide receipt
	/// info.
	/// </summary>
	public static event Action receiptValidationSuccessful;


    /// <summary>
	/// When failing to restore purchased products this event fires with the error string.
	/// </summary>
	public static event Action<string> restoreTransactionsFailed;

	/// <summary>
	/// This event fires when restoreCompletedTransactions has been called and
	/// all of them have been restored.
	/// </summary>
	public static event Action restoreTransactionsFinished;

	void Start()
	{
		Debug.Log("StorePlugin.Start()");

		// initializes the native store with this object as message receiver
		StoreBinding.initStore(gameObject.name);
	}

	
	/// <summary>
	/// These private handlers have no C# callers; they are reached by message name from the native
	/// side, so renaming one stops that message from arriving.
	/// </summary>
	private void PurchaseSuccessful(string msg)
	{
		Debug.Log("PurchaseSuccessful");
		Debug.Log(msg);

		// With no subscribers the message is neither parsed nor saved.
		if (purchaseSuccessful != null)
		{
			StoreKitTransaction transaction = JsonReader.Deserialize<StoreKitTransaction>(msg);

			purchaseSuccessful(transaction);
			
			// The raw message is saved only after subscribers have run, overwriting any earlier
			// saved transaction.
			StoreBinding.SaveTransaction(msg);
		}
	}
	
	// gets the product list back from plugin
	private void ProductListReceived(string msg)
	{
		Debug.Log("ProductListReceived");
		Debug.Log(msg);

		if(productListReceived != null)
		{
			// Expects a JSON array of objects whose field names match StoreKitProduct.
			StoreKitProduct[] products = JsonReader.Deserialize<StoreKitProduct[]>(msg);
			
			productListReceived(products);
		}
	}
	
	private void ProductListRequestFailed(string msg)
	{
		Debug.Log("ProductListRequestFailed");
		Debug.Log(msg);

		if (productListRequestFailed != null)
		{
			productListRequestFailed(msg);
		}
	}
	
	private void PurchaseFailed(string msg)
	{
		Debug.Log("PurchaseFailed");
		Debug.Log(msg);
		
		if (purchaseFailed != null)
		{
			purchaseFailed(msg);
		}
	}
	
	private void PurchaseCancelled(string msg)
	{
		Debug.Log("PurchaseCancelled");
		Debug.Log(msg);
		
		if (purchaseCancelled != null)
		{
			purchaseCancelled(msg);
		}
	}
	
	private void ReceiptValidationFailed(string msg)
	{
		Debug.Log("ReceiptValidationFailed");
		Debug.Log(msg);
		
		if (receiptValidationFailed != null)
		{
			receiptValidationFailed(msg);
		}
	}
	
	private void ReceiptValidationRawResponseReceived(string msg)
	{
		Debug.Log("ReceiptValidationRawResponseReceived");
		Debug.Log(msg);
		
		if (receiptValidationRawResponseReceived != null)
		{
			receiptValidationRawResponseReceived(msg);
		}
	}
	
	private void ReceiptValidationSucessful(string msg)
	{
		// The message text is neither logged nor passed on; the event carries no receipt data.
		Debug.Log("ReceiptValidationSucessful");
		
		if (receiptValidationSuccessful != null)
		{
			receiptValidationSuccessful();
		}
	}
	
	private void RestoreTransactionsFailed(string msg)
	{
		Debug.Log("RestoreTransactionsFailed");
		Debug.Log(msg);
		
		if (restoreTransactionsFailed != null)
		{
			restoreTransactionsFailed(msg);
		}
	}
	
	private void RestoreTransactionsFinished(string msg)
	{
		// The message is ignored and, unlike the other handlers, not logged.
		if (restoreTransactionsFinished != null)
		{
			restoreTransactionsFinished();
		}
	}
}
