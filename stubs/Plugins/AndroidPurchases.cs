// Stand-in for the Android in-app billing plug-in. No store is reached and nothing is paid:
// a purchase is only logged, and no item is ever bought.
using UnityEngine;

public static class AndroidPurchases
{
    public static void StartInAppBilling() { Debug.Log("AndroidPurchases: billing started"); }
    public static void StopInAppBilling() { Debug.Log("AndroidPurchases: billing stopped"); }
    public static void PurchaseItem(string item) { Debug.Log("AndroidPurchases: purchase of " + item + " started, unpaid"); }
    public static bool HasPurchased(string item) { return false; }
}
