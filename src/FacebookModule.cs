/*
 * Wraps the Facebook SDK. Start initializes it with empty callbacks, and the send methods log app
 * events named by UITool.GetUIText, or log a purchase with a value, a currency and three content
 * parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookModule : GlobalModuleBase<FacebookModule> 
{
	public override void Start()
	{
		base.Start();
		FB.Init(OnInitComplete, OnHideUnity);
	}
	
	void OnInitComplete()
	{
	}
	
	void OnHideUnity(bool isGameShown)
	{
	}
	
	public void SendEvent(int iEventID)
	{
		// The event name is the UI text looked up by this ID, so editing that text changes the
		// logged name.
		string sEventName = UITool.GetUIText(iEventID);
		FB.AppEvents.LogEvent(sEventName);
	}
	
	public void SendEvent(int iEventID, object data1)
	{
		string sEventName = UITool.GetUIText(iEventID);
		FB.AppEvents.LogEvent(sEventName, null, new Dictionary<string, object>() {
			{ "fb_content_id", data1 }
		});
	}
	
	public void SendPurchaseEvent(float fCash, string sCurrency, object data1, object data2, object data3)
	{
		FB.AppEvents.LogPurchase(fCash, sCurrency, new Dictionary<string, object>() {
			{ "fb_content_type", data1 },
			{ "fb_content_id", data2 },
			{ "fb_num_items", data3 }
		});
	}
}
