/*
 * Payment provider name constants; SumUp is the only value declared.
 */
namespace Dralenix.App.Services
{
    public struct PaymentProviders
    {
        public const string SumUp = "SumUp";
    }
}
