// Stand-in for the Metrix Unity SDK (namespace ir.metrix.unity): logs each call to standard output.
using System;

namespace ir.metrix.unity
{
    public static class Metrix
    {
        public static void Initialize(string appId)
        {
            Console.WriteLine($"Metrix: Initialize {appId}");
        }

        public static void NewEvent(string slug)
        {
            Console.WriteLine($"Metrix: event {slug}");
        }

        public static void NewRevenue(string slug, double amount, int currency, string orderId)
        {
            Console.WriteLine($"Metrix: revenue {slug} amount {amount} currency {currency} orderId {orderId}");
        }
    }
}
