// Stand-in for the app store's billing: no store is reachable here, so a purchase answers unpaid
// a second later. Only a test's own call to PayNextPurchase makes one purchase go through.
using System;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        private static bool payNext;

        /// <summary>
        /// For tests only: the next purchase is paid.
        /// </summary>
        public static void PayNextPurchase()
        {
            payNext = true;
        }

        /// <summary>
        /// No catalog is reachable, so no price is known.
        /// </summary>
        public static string GetLocalizedPrice(string productId)
        {
            return "";
        }

        /// <summary>
        /// Answers on a later frame, through the behaviour that asked, as a store's dialog would.
        /// </summary>
        public static void Purchase(MonoBehaviour caller, string productId, Action<bool> onResult)
        {
            bool paid = payNext;
            payNext = false;
            caller.StartCoroutine(Answer(paid, onResult));
        }

        private static System.Collections.IEnumerator Answer(bool paid, Action<bool> onResult)
        {
            yield return new WaitForSeconds(1f);
            Console.WriteLine("[Store] purchase " + (paid ? "paid" : "not paid"));
            onResult(paid);
        }
    }
}
