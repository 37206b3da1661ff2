// Stand-in of the billing service behind the Dralenix portal's payments: it takes no payment, so an
// order stays unpaid unless a test's own call marks it paid. No HTTP route can mark an order paid.
using System.Collections.Concurrent;

namespace Backend
{
    public static class Billing
    {
        static readonly ConcurrentDictionary<string, bool> paid = new ConcurrentDictionary<string, bool>();

        /// <summary>For tests: the payment provider has taken the payment of the order orderRef (its token).</summary>
        public static void MarkPaid(string orderRef) => paid[orderRef] = true;

        internal static bool IsPaid(string orderRef) => orderRef != null && paid.ContainsKey(orderRef);
    }
}
