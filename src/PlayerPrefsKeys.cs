/*
 * Holds PlayerPrefs key names for stored local notification times and for the notification token,
 * whose key comes from a read-only property returning a fixed string.
 */
using UnityEngine;

public class PlayerPrefsKeys
{
	//	Local Notification通知用の時刻を入れておくためのキー　※リモート通知は不要だが一応入れておく
	public const string AP_NOTIFICATION = "apNotificationPlayerPrefsKeys";			//	警告通知時間
	public const string CP_NOTIFICATION = "cpNotificationPlayerPrefsKeys";			//	警告通知時間
	public const string BATTLE_NUMBER_NOTIFICATION = "battleNumberNotificationPlayerPrefsKeys";			//	警告通知時間


	//	TokenはFacebookSDKがActiveになるまで取れず、C#側だと取れる頃には通知登録処理が終わっており、通知に失敗する、どうしても、Objctive-C(UnityでいうJavaScriptに当たる部分)からTokenを取り出す必要があるので
	public static string NotificationToken
	{
		get	{	return "NotificationToken"; 	}
	}
}
