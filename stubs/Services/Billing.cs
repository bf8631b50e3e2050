// Stand-in for in-app billing: it answers unpaid, so a purchase or a restore grants nothing.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class Store
    {
        public static void Purchase(string productId, Action<bool> onDone)
        {
            Console.WriteLine("billing: purchase of '" + productId + "' not paid");
            onDone?.Invoke(false);
        }

        public static void Restore(Action<List<string>> onDone)
        {
            Console.WriteLine("billing: nothing to restore");
            onDone?.Invoke(new List<string>());
        }
    }
}
