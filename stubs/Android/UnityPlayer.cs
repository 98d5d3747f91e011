// Stand-in for the device side of the in-app store (com.unity3d.player.UnityPlayer.currentActivity's
// store calls). Billing is absent: it answers unpaid through UnitySendMessage to the object that
// initStore named. Only a test's own call of StorePlugin's messages delivers products or a purchase.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayer currentActivity = new UnityPlayer();
        string m_Receiver;

        public void initStore(string gameObjectName)
        {
            m_Receiver = gameObjectName;
            Debug.Log("Store initialised for " + gameObjectName);
        }

        public void requestProductData(string[] productIds, int count)
        {
            UnitySendMessage("ProductListRequestFailed", "billing unavailable");
        }

        public void purchaseProduct(string productId)
        {
            UnitySendMessage("PurchaseFailed", "billing unavailable: " + productId);
        }

        public void restoreCompletedTransactions()
        {
            UnitySendMessage("RestoreTransactionsFailed", "billing unavailable");
        }

        void UnitySendMessage(string method, string message)
        {
            GameObject receiver = m_Receiver == null ? null : GameObject.Find(m_Receiver);
            if (receiver != null)
            {
                receiver.SendMessage(method, message);
            }
        }
    }
}
