/*
 * Forwards store requests to the current Android activity through JNI, and keeps the last
 * successful transaction's JSON in PlayerPrefs under one key. The activity object is looked up
 * once and cached for all later calls. Results return asynchronously as messages to the GameObject
 * named in initStore, which StorePlugin handles.
 */
using JsonFx.Json;
using UnityEngine;

public class StoreBinding
{
	private const string TRANSACTION_KEY = "IAPTransaction";
	
	private static AndroidJavaObject _storePluginInstance = null;

	private static AndroidJavaObject StorePluginInstance
	{
		get
		{
			// Attaches the current thread to the JVM before the first lookup; later calls reuse
			// the cached object.
			if (_storePluginInstance == null)
			{
				// get the plugin class
				AndroidJNI.AttachCurrentThread();
				AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				
				_storePluginInstance = ajc.GetStatic<AndroidJavaObject>("currentActivity");
			}
			
			return _storePluginInstance;
		}
	}
	
	public static void initStore(string gameObject)
	{
		Debug.Log("initStore");
		StorePluginInstance.Call("initStore", new object[] { gameObject });
	}
	
	public static bool canMakePayments()
	{
		return true;
	}
	
	public static void requestProductData(string[] productIdentifiers, int productCount)
	{
		Debug.Log("requestProductData");
		
		StorePluginInstance.Call("requestProductData", new object[] { productIdentifiers, productCount });
	}
	
	public static void purchaseProduct(string productIdentifier)
	{
		StorePluginInstance.Call("purchaseProduct", new object[] { productIdentifier });
	}
	
	public static void restoreCompletedTransactions()
	{
		StorePluginInstance.Call("restoreCompletedTransactions");
	}
	
	public static void SaveTransaction(string transactionJson)
	{
		// Each save overwrites the last, so only the latest transaction is kept.
		PlayerPrefs.SetString(TRANSACTION_KEY, transactionJson);
	}
	
	public static void DeleteSavedTransaction()
	{
		PlayerPrefs.DeleteKey(TRANSACTION_KEY);
	}
	
	public static StoreKitTransaction RetrieveSavedTransaction()
	{
		// Returns null when nothing has been saved.
		if ( PlayerPrefs.HasKey( TRANSACTION_KEY ) )
		{
			string json = PlayerPrefs.GetString( TRANSACTION_KEY );
			
			StoreKitTransaction transaction = JsonReader.Deserialize<StoreKitTransaction>( json );
			
			return transaction;
		}
		
		return null;
	}
}
