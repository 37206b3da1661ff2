using Xamarin.Forms;

namespace Dralenix.App.Effects
{
    /// <summary>
    /// Routing effects of the search bars; each platform exports its implementation under the
    /// "Dralenix" resolution group with the name after the dot. A platform without one leaves the
    /// search bar as it is.
    /// </summary>
    public class SearchBarWhiteBarEffect : RoutingEffect
    {
        public SearchBarWhiteBarEffect() : base("Dralenix.NoBarSearchBarEffect")
        {
        }
    }

    public class SearchBarRemoveIconEffect : RoutingEffect
    {
        public SearchBarRemoveIconEffect() : base("Dralenix.RemoveIconSearchBarEffect")
        {
        }
    }

    public class SearchBarRemoveCancelEffect : RoutingEffect
    {
        public SearchBarRemoveCancelEffect() : base("Dralenix.SearchBarRemoveCancelEffect")
        {
        }
    }
}
