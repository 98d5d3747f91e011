/// <summary>
/// Holds one store product as deserialized from the plugin's JSON, with price and locale kept as
/// text.
/// </summary>
public class StoreKitProduct
{
	public string localizedDescription;
	public string localizedTitle;
	public string price;
	public string priceLocale;
	public string productIdentifier;
}
