/*
 * Replaces the navigation stack above its first page with a given page, keeping at most the root
 * underneath it. Both overloads share the same body.
 */
using System.Linq;

using Xamarin.Forms;

namespace Dralenix.PassengerApp.Helpers
{
    public static class NavigationExtensions
    {
        public static void PopToRootThenNavigate(this INavigation navigation, TabbedPage navigate)
        {
            // Returns without navigating when there is no stack or it is empty.
            if (navigation.NavigationStack == null || !navigation.NavigationStack.Any()) return;

            // For stack [A,B,C] the index is 1: the page goes before B giving [A,X,B,C], then B
            // and C are removed, leaving [A,X]. For [A] the index is 0, giving [X,A], then A is
            // removed, leaving [X].
            var navigationPageIndex = navigation.NavigationStack.Count() > 1 ? 1 : 0;
            navigation.InsertPageBefore(navigate, navigation.NavigationStack[navigationPageIndex]);
            // Snapshots the stack so removals do not shift the indices being walked.
            var pages = navigation.NavigationStack.ToList();
            for (var i = (navigationPageIndex + 1); i < pages.Count; i++)
            {
                navigation.RemovePage(pages[i]);
            }
        }

        public static void PopToRootThenNavigate(this INavigation navigation, Page navigate)
        {
            if (navigation.NavigationStack == null || !navigation.NavigationStack.Any()) return;

            var navigationPageIndex = navigation.NavigationStack.Count() > 1 ? 1 : 0;
            navigation.InsertPageBefore(navigate, navigation.NavigationStack[navigationPageIndex]);
            var pages = navigation.NavigationStack.ToList();
            for (var i = (navigationPageIndex + 1); i < pages.Count; i++)
            {
                navigation.RemovePage(pages[i]);
            }
        }
    }
}
