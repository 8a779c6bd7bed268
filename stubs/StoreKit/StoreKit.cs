// Stand-in for the store layer (a billing service, not rebuilt): the events the purchase controller
// reports, and the store plug-in's side that takes a purchase. No payment is ever made: each purchase
// is answered unpaid, on a later frame, by the message Answer names (purchaseCancelled unless a test
// sets purchaseFailed) sent to the buyer's object, as the native plug-in does.
using System.Collections.Generic;
using UnityEngine;

public enum StoreKitEvent { PurchaseSucceeded, PurchaseFailed, PurchaseCancelled }

public class StoreKitHandler : MonoBehaviour
{
    public static string Answer = "purchaseCancelled";
    private readonly List<(string product, int frame)> m_pending = new List<(string, int)>();

    static StoreKitHandler() { Host.Cleared += () => Answer = "purchaseCancelled"; }

    public void Purchase(string productId, int quantity) { m_pending.Add((productId, Time.frameCount)); }

    private void Update()
    {
        foreach (var purchase in m_pending.ToArray())
        {
            if (purchase.frame >= Time.frameCount) continue;
            m_pending.Remove(purchase);
            SendMessage(Answer, "No payment made for " + purchase.product, SendMessageOptions.DontRequireReceiver);
        }
    }
}
