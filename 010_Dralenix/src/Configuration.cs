/*
 * Holds app settings; the Stripe key switches between live and test values depending on the
 * production flag.
 */
namespace Dralenix
{
    public class Configuration
    {
        public Configuration(bool isProduction) => IsProduction = isProduction;

        public bool IsProduction { get; set; }

        /// <summary>
        /// Evaluated on each read, so setting IsProduction after construction changes the returned
        /// key.
        /// </summary>
        public string StripeKey => IsProduction ? "<STRIPE_LIVE_SECRET_KEY>" : "<STRIPE_TEST_SECRET_KEY>";

        public string Website => "https://www.dralenix.example";
    }
}
